/*
 * Fills a temperature calibration record's test data from a task result read from a device task
 * file. CreateTestData first builds an empty test-data object whose runtime type comes from the
 * data program view model. ImportDataToTestData then walks the checked test items and dispatches
 * each by type. Indicator items go to ImportDataToIndicatorItem, which matches every round trip
 * and direction to a process result point and passes it to ImportDataToSetPointData; switch items
 * go to ImportDataToSwitchItem, which reads contact result points. Values are copied by position
 * and only where the result has an entry, so any value without a match keeps what it had.
 */
using System;
using System.Linq;

using Cal2.DataAccess;

using Cal2.MetrologyBase.Temperatures;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Temperatures;

using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.CalibrationPoint;

using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIResults;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;
using Cal2.Core.Services;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 工作任务賦值相關(创建温度测试数据)

        /// <summary>
        /// 創建溫度測試數據(只创建不赋值)
        /// </summary>
        /// <param name="calRecord">校準記錄</param>
        /// <param name="profile">校準配置</param>
        /// <returns>溫度測試數據</returns>
        private TemperatureTestData CreateTestData(CalibrationRecord calRecord, TemperatureCalibrationProfile profile)
        {
            // Stays null if any step fails: null record, empty data program name, no view model
            // under that name, a view model of another type, or no reflection type.
            TemperatureTestData testData = null;
            if (calRecord != null)
            {
                string dataProcessor = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(dataProcessor))
                {
                    object viewModel;
                    // The data program name from the UUT configuration is the key for the view
                    // model lookup; the view model found is used only for the test-data type it
                    // reports.
                    if (ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProcessor, out viewModel))
                    {
                        var dataProgramViewModel = viewModel as DataProgramViewModelBase;
                        if (dataProgramViewModel != null && dataProgramViewModel.TestDataReflectionType != null)
                        {
                            // A null profile is passed on unchanged to the constructor below.
                            if (profile != null)
                            {
                                // The record's UUT configuration is given to the profile only when
                                // the profile has none, so a configuration already on the profile
                                // is kept; the caller's profile object is changed in place.
                                if (profile.UUTConfiguration == null)
                                    profile.UUTConfiguration = calRecord.UUTConfiguration;
                            }

                            // Activator picks the constructor taking UUT info, profile and
                            // calibration item list in that order; Activator throws if no such
                            // constructor exists, and an object that is not a TemperatureTestData
                            // becomes null through the cast.
                            testData = Activator.CreateInstance(dataProgramViewModel.TestDataReflectionType,
                                calRecord.UUTInfo, profile, calRecord.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
                        }
                    }
                }
            }
            return testData;
        }

        /// <summary>
        /// 將工作任務的數據導入校準記錄
        /// </summary>
        /// <param name="testData">校準記錄</param>
        /// <param name="result">工作任務testData</param>
        /// <returns>是否成功賦值</returns>
        private bool ImportDataToTestData(TemperatureTestData testData, PCBTestResult result)
        {
            // False is returned only for null input; any other call returns true, even if no item
            // received a value.
            if (testData == null || result == null) return false;

            foreach (var testItem in testData.TestItems)
            {
                // Unchecked items keep their existing values, so only items selected for
                // calibration are filled.
                if (!testItem.IsCheck)
                    continue;

                // The type checks run in this order and only the first match runs, so an item
                // matching more than one of these types is handled by the earliest branch.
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
                    //模擬不實裝報警器，沒有意義。
                    continue;
                }
                else if (testItem is JJF1632_2017_TemperatureSwitchTestDataItem)
                {
                    // This item is handled by the same switch import as the branch above.
                    ImportDataToSwitchItem(testItem as JJF1632_2017_TemperatureSwitchTestDataItem, result);
                }
            }
            return true;
        }

        /// <summary>
        /// 將工作任務的數據導入指示來源型校準
        /// </summary>
        /// <param name="testDataItem">校準記錄</param>
        /// <param name="result">工作任務testData</param>
        private void ImportDataToIndicatorItem(TemperatureIndicatorTestDataItemBase testDataItem, PCBTestResult result)
        {
            //指示型中Profile
            if (testDataItem == null || testDataItem.SetPointDatas == null ||
                result.DIResult.ResultData.ProcessResultPointLists == null)
                return;

            // Only the first process point list supplies reference and UUT readings; a second
            // list, when present, is read further down as monitor data.
            var resultPointList = result.DIResult.ResultData.ProcessResultPointLists.FirstOrDefault();

            if (resultPointList == null)
                return;

            foreach (var spFinalResult in testDataItem.SetPointDatas)
            {
                // Set points without round-trip data get nothing, and the loop moves on to the
                // next one.
                if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                    continue;

                // The position of a round trip in RoundTripSetPointData must equal the RepeatIndex
                // of its result points; for example, the third round trip (index 2) only takes
                // points with RepeatIndex 2.
                for (var groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                {
                    var item = spFinalResult.RoundTripSetPointData[groupIndex];
                    if (item == null)//在上層最好做null防呆，否則內部大量存取時要每次都判斷null，大大降低了可讀性。
                        continue;

                    if (item.AscSetPointData != null)
                    {
                        // A point matches on the calibration point's inner ID (derived from the
                        // result point Id by PCBDataBase.GetACalGUID), the repeat index and the
                        // ascending direction. The first match wins, and null is ignored by
                        // ImportDataToSetPointData.
                        var atcspData = resultPointList.ResultPoints.FirstOrDefault(
                            t => PCBDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                            t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Asc);
                        ImportDataToSetPointData(item.AscSetPointData, atcspData);
                    }
                    if (item.DescSetPointData != null)
                    {
                        // The descending half of the round trip is matched the same way, with the
                        // Desc direction.
                        var atcspData = resultPointList.ResultPoints.FirstOrDefault(
                            t => PCBDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                            t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.Desc);
                        ImportDataToSetPointData(item.DescSetPointData, atcspData);
                    }
                }
            }
            //指示型中Monitor(data)
            if (result.DIResult.ResultData.ProcessResultPointLists.Count > 1)
            {
                if (testDataItem is DigitalThermometerIndicatorTestDataItem)
                {
                    // The second list is always the monitor list; any lists after it are not read.
                    var monitorPointList = result.DIResult.ResultData.ProcessResultPointLists[1];
                    foreach (var spFinalResult in testDataItem.SetPointDatas)
                    {
                        if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                            continue;

                        for (var groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                        {
                            var item = spFinalResult.RoundTripSetPointData[groupIndex];
                            if (item == null)//在上層最好做null防呆，否則內部大量存取時要每次都判斷null，大大降低了可讀性。
                                continue;

                            if (item.AscSetPointData != null)
                            {
                                // Points are matched with the same inner ID, repeat and direction
                                // rules as in the first list.
                                var matcspData = monitorPointList.ResultPoints.FirstOrDefault(
                                    t => PCBDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                                    t.RepeatIndex == groupIndex &&
                                    t.ProcessDirection == ProcessDirection.Asc);
                                var digitalSetPoint = item.AscSetPointData as DigitalThermometerSetPointData;
                                if (digitalSetPoint != null)
                                {
                                    // Each analog output takes the monitor point's
                                    // OutputProcessValues entry at the same index; with three
                                    // outputs and two values, indexes 0 and 1 are filled and index
                                    // 2 is left as it was.
                                    for (var idx = 0; idx < digitalSetPoint.AnalogOutputData.Count; idx++)
                                    {
                                        var sp = digitalSetPoint.AnalogOutputData[idx];
                                        if (sp != null && matcspData != null)
                                        {
                                            if (matcspData.OutputProcessValues != null && idx < matcspData.OutputProcessValues.Count())
                                                sp.Value = matcspData.OutputProcessValues[idx];
                                        }
                                    }
                                }
                            }

                            if (item.DescSetPointData != null)
                            {
                                var matcspData = monitorPointList.ResultPoints.FirstOrDefault(
                                    t => PCBDataBase.GetACalGUID(t.Id) == spFinalResult.CalibrationPoint.InnerID &&
                                    t.RepeatIndex == groupIndex && t.ProcessDirection == ProcessDirection.Desc);
                                var digitalSetPoint = item.DescSetPointData as DigitalThermometerSetPointData;
                                if (digitalSetPoint != null)
                                {
                                    // Same positional copy as the ascending branch, for the
                                    // descending point.
                                    for (var idx = 0; idx < digitalSetPoint.AnalogOutputData.Count; idx++)
                                    {
                                        var sp = digitalSetPoint.AnalogOutputData[idx];
                                        if (sp != null && matcspData != null)
                                        {
                                            if (matcspData.OutputProcessValues != null && idx < matcspData.OutputProcessValues.Count())
                                                sp.Value = matcspData.OutputProcessValues[idx];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 將工作任務的設定點數據導入步驟來源型校準
        /// </summary>
        /// <param name="setPointData">校準記錄</param>
        /// <param name="atcspData">工作任務testData</param>
        private void ImportDataToSetPointData(TemperatureIndicatorSetPointDataBase setPointData, DIProcessResultPoint atcspData)
        {
            // Without both a target and a result point nothing is written, so an unmatched
            // direction leaves the record untouched.
            if (setPointData == null || atcspData == null)
                return;

            // Both decimal-digit settings take the result point's input decimals.
            setPointData.ReferenceDecimalDigits =
                setPointData.ReferenceDecimalDigits_T = atcspData.InputDecimals;

            // Reference temperatures come from InputProcessValues by position; entries beyond the
            // input values keep their old value.
            for (var refTIndex = 0; refTIndex < setPointData.RefTemperatureData.Count; refTIndex++)
            {
                var spDataValue = setPointData.RefTemperatureData[refTIndex];
                if (spDataValue != null)
                {
                    if (atcspData.InputProcessValues != null && refTIndex < atcspData.InputProcessValues.Count())
                        spDataValue.Value = atcspData.InputProcessValues[refTIndex];
                }
            }

            // The set-point type picks which output array fills the UUT values, and only the first
            // matching branch runs.
            if (setPointData is TCSetPointDataBase)
            {
                var tcSetPointData = setPointData as TCSetPointDataBase;
                if (tcSetPointData != null)
                {
                    for (var idx = 0; idx < tcSetPointData.UUTElectricityData.Count; idx++)
                    {
                        //UUT電壓輸出值
                        var spDataValue = tcSetPointData.UUTElectricityData[idx];
                        // CoolEndUUTTemperatureData is indexed with the same idx, so it needs at
                        // least as many entries as UUTElectricityData.
                        var spDataValueT = tcSetPointData.CoolEndUUTTemperatureData[idx];

                        if (spDataValue != null)
                        {
                            // Thermocouple voltages come from the second output values and
                            // cold-end temperatures from the third, each by position.
                            if (atcspData.SecondOutputProcessValues != null && idx < atcspData.SecondOutputProcessValues.Count())
                                spDataValue.Value = atcspData.SecondOutputProcessValues[idx];
                        }

                        if (spDataValueT != null)
                        {
                            if (atcspData.ThirdOutputProcessValues != null && idx < atcspData.ThirdOutputProcessValues.Count())
                                spDataValueT.Value = atcspData.ThirdOutputProcessValues[idx];
                        }
                    }
                }
            }
            else if (setPointData is RTDSetPointData)
            {
                var rtdSetPointData = setPointData as RTDSetPointData;
                if (rtdSetPointData != null)
                {
                    // For RTDs, resistance readings come from the second output values by
                    // position.
                    for (var uutIndex = 0; uutIndex < rtdSetPointData.UUTData.Count; uutIndex++)
                    {
                        //UUT阻抗輸出值
                        var spDataValue = rtdSetPointData.UUTData[uutIndex];
                        if (spDataValue != null)
                        {
                            if (atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                            {
                                spDataValue.Value = atcspData.SecondOutputProcessValues[uutIndex];
                            }
                        }

                        // For three-wire RTDs, Ra and Rb at each index take the same second-output
                        // value as the UUT reading. Both lists are indexed like UUTData, and both
                        // must be non-null to be written.
                        var rtdInfo = rtdSetPointData.TestData.UUTInfo as RTDInfo;
                        if (rtdInfo != null && rtdInfo.WireType == RTDWireType.Wire3)
                        {
                            var spDataARValue = rtdSetPointData.Ra[uutIndex];
                            var spDataRBValue = rtdSetPointData.Rb[uutIndex];
                            if (spDataARValue != null && spDataRBValue != null)
                            {
                                if (atcspData.SecondOutputProcessValues != null && uutIndex < atcspData.SecondOutputProcessValues.Count())
                                {
                                    spDataARValue.Value = atcspData.SecondOutputProcessValues[uutIndex];
                                    spDataRBValue.Value = atcspData.SecondOutputProcessValues[uutIndex];
                                }
                            }
                        }
                    }
                }
            }
            else if (setPointData is ThermistorThermometerSetPointData)
            {
                var specialUUTSetPointData = setPointData as ThermistorThermometerSetPointData;
                if (specialUUTSetPointData != null)
                {
                    // Thermistor readings also come from the second output values.
                    for (var idx = 0; idx < specialUUTSetPointData.UUTData.Count; idx++)
                    {
                        var spDataValue = specialUUTSetPointData.UUTData[idx];
                        if (spDataValue != null)
                        {
                            if (atcspData.SecondOutputProcessValues != null && idx < atcspData.SecondOutputProcessValues.Count())
                                spDataValue.Value = atcspData.SecondOutputProcessValues[idx];
                        }
                    }
                }
            }
            else if (setPointData is TemperatureTransmitterSetPointData)
            {
                var temperatureTransmitterSetPointData = setPointData as TemperatureTransmitterSetPointData;
                if (temperatureTransmitterSetPointData != null)
                {
                    // Transmitter outputs come from the first output values, unlike the
                    // thermocouple, RTD and thermistor branches.
                    for (var idx = 0; idx < temperatureTransmitterSetPointData.UUTData.Count; idx++)
                    {
                        //UUT輸出值
                        var spDataValue = temperatureTransmitterSetPointData.UUTData[idx];
                        if (spDataValue != null)
                        {
                            if (atcspData.OutputProcessValues != null && idx < atcspData.OutputProcessValues.Count())
                                spDataValue.Value = atcspData.OutputProcessValues[idx];
                        }
                    }
                }
            }
            else if (setPointData is ThermometerSetPointDataBase)
            {
                // This branch is last, so it only runs for set points that matched none of the
                // types above; their UUT temperatures come from the first output values.
                var thermometerSetPointData = setPointData as ThermometerSetPointDataBase;
                if (thermometerSetPointData != null)
                {
                    for (var idx = 0; idx < thermometerSetPointData.UUTData.Count; idx++)
                    {
                        //UUT溫度輸出值
                        var spDataValue = thermometerSetPointData.UUTData[idx];
                        if (spDataValue != null)
                        {
                            if (atcspData.OutputProcessValues != null && idx < atcspData.OutputProcessValues.Count())
                                spDataValue.Value = atcspData.OutputProcessValues[idx];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 將工作任務的數據導入報警檢定
        /// </summary>
        /// <param name="testDataItem">校準記錄</param>
        /// <param name="result">工作任務testData</param>
        private void ImportDataToSwitchItem(TemperatureSwitchTestDataItemBase testDataItem, PCBTestResult result)
        {
            // Switch items read only the contact result lists; process lists are not used here.
            if (testDataItem == null || testDataItem.SetPointDatas == null ||
                result.DIResult.ResultData.ContactResultPointLists == null)
                return;

            // The set point's position in SetPointDatas is the key matched against ProcessIndex in
            // the contact results.
            for (var spIndex = 0; spIndex < testDataItem.SetPointDatas.Count; spIndex++)
            {
                var spData = testDataItem.SetPointDatas[spIndex];
                if (spData == null)
                    continue;

                // The list for a set point is the first contact list holding any point whose
                // ProcessIndex equals spIndex; for example, set point 1 reads the first list with
                // a ProcessIndex 1 point, and all its values come from that one list.
                var resultPointList = result.DIResult.ResultData.ContactResultPointLists.FirstOrDefault(
                    t => t.ResultPoints.Any(p => p.ProcessIndex == spIndex));
                // A set point with no matching list is skipped, and later set points are still
                // filled.
                if (resultPointList == null)
                    continue;

                // The ascending pass fills high switching values. Each ascending point of the
                // instrument's switch type can also set the control type: a normally-open switch
                // found OFF or a normally-closed switch found ON marks the calibration point Low.
                // Without a matching point, the control type is left unchanged.
                if (spData.HighSwitchingValue != null)
                {
                    for (var groupIndex = 0; groupIndex < spData.HighSwitchingValue.Count; groupIndex++)
                    {
                        // Within the chosen list, high values take ascending points by repeat
                        // index. The first point with that repeat and direction supplies the
                        // action value.
                        var atcspData = resultPointList.ResultPoints.FirstOrDefault(
                            t => t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Asc);
                        if (atcspData != null)
                        {
                            // The entry at groupIndex must be non-null, as it is written without a
                            // check.
                            spData.HighSwitchingValue[groupIndex].Value = atcspData.ActionValue;
                        }

                        //如果是高型的报警器
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.NO && atcspData != null && atcspData.SWState == SwitchStatus.OFF)
                        {
                            (spData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }
                        //如果是低型的报警器
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.NC && atcspData != null && atcspData.SWState == SwitchStatus.ON)
                        {
                            (spData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.Low;
                        }
                    }
                }

                // The descending pass fills low switching values. The same two switch-state
                // conditions here mark the point High, and because this pass runs after the
                // ascending one, High wins when points in both passes match.
                if (spData.LowSwitchingValue != null)
                {
                    for (var groupIndex = 0; groupIndex < spData.LowSwitchingValue.Count; groupIndex++)
                    {
                        // Low values take descending points matched only by repeat index and
                        // direction; the calibration point ID is not compared, since the list was
                        // already chosen by ProcessIndex.
                        var atcspData = resultPointList.ResultPoints.FirstOrDefault(
                            t => t.RepeatIndex == groupIndex &&
                            t.ProcessDirection == ProcessDirection.Desc);
                        if (atcspData != null)
                        {
                            spData.LowSwitchingValue[groupIndex].Value = atcspData.ActionValue;
                        }

                        //如果是低型的报警器
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.NC && atcspData != null && atcspData.SWState == SwitchStatus.ON)
                        {
                            (spData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }
                        //如果是高型的报警器
                        if ((result.DIResult.DUTInstrument as DIInstrumentSwitch).SwitchType == SwitchType.NO && atcspData != null && atcspData.SWState == SwitchStatus.OFF)
                        {
                            (spData.CalibrationPoint as TemperatureSwitchCalPointInfo).ControlType = TemperatureSwitchControlType.High;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
