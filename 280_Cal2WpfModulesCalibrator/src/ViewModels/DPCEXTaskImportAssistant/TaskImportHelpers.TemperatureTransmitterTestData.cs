/*
 * Turns a finished task result from a DPCEX device into calibration test data for a temperature
 * transmitter, and writes the ambient conditions and a newly built profile into the given
 * calibration record. Both methods first copy the date, temperature and humidity from the result's
 * user message. They then build set points from the run's list of set values and fill per-cycle
 * readings. Rising readings come from each cycle's Ups list and falling readings from its Downs
 * list, which falls back to a reversed copy of Ups when empty. The first method builds a
 * transmitter profile and its test data directly. The second builds a temperature profile and
 * creates its test data through the data program named in the record's configuration. Result lists
 * are indexed by set point and cycle without bounds checks, so they must be at least as long as
 * the counts used.
 */
using Cal2.DataAccess;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.Modules.TemperatureCalBase.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers : Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant.DPCEXTaskImportViewModel
    {
        /// <summary>
        /// Fills the record's ambient info and transmitter profile, then returns new transmitter
        /// test data holding one set-point entry per calibration point, each with one single-cycle
        /// entry per loop.
        /// </summary>
        internal Cal2.DomainModel.Calibration.TestData.ProcessNew.Pro_Transmitter_TestData Initialize_TemperatureTransmitterTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord)
        {
            // DateTime.Parse reads the text with the current culture and throws FormatException if
            // it cannot be parsed, which stops the whole import.
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            // The ambient temperature is always recorded as Celsius, whatever unit the
            // instrument's input range uses.
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            Cal2.DomainModel.Calibration.Profiles.Process.Pro_TransmittersCalibrationProfile profile = new DomainModel.Calibration.Profiles.Process.Pro_TransmittersCalibrationProfile();
            // The 'as' cast gives null when UUTInfo is another type, so the property read then
            // throws rather than leaving the range unset.
            profile.InputSignalURV = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureTransmitterGaugeInfo).InputSignalURV;
            profile.InputSignalLRV = (calibrationRecord.UUTInfo as DomainModel.Calibration.UUTInfo.Process.Pro_TemperatureTransmitterGaugeInfo).InputSignalLRV;
            // The instrument's input-range unit is parsed again at each use below, so the profile,
            // the cold-junction conversion and every point share the same unit symbol.
            profile.InputSignalUnit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
            // Only a type code of 0 selects the inner mode; every other value, including unknown
            // ones, selects fixed.
            profile.CJCModeSelected = scanedTask.TempInstrument.coldCompensateType == 0 ? DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Inner : DomainModel.Calibration.Profiles.Process.CJCMode.CJCMode_Fixed;
            // The device reports the cold-junction value in Celsius, so it is converted into the
            // input-signal unit before being stored on the profile.
            double coldVal = Selbera.Domain.UnitConverter.Transfer(scanedTask.TempInstrument.coldCompensateVal, Selbera.Domain.Thermology.TemperatureUnit.C, Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit));
            // A NaN conversion result is stored as 0 instead of being carried into the profile.
            profile.CJCValue = double.IsNaN(coldVal) ? 0 : (float)coldVal;

            // The point count comes from calibrationNum, not from the length of Lists, so Lists
            // must hold at least that many values or the loop throws.
            profile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            profile.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            for (int j = 0; j < profile.SetPointNumber; j++)
            {
                // Set values are rounded to 7 decimal places before they become calibration
                // points.
                var point = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(resultData.ResultInfo.runInfo.Lists[j],7), profile.InputSignalUnit);
                point.Unit = Selbera.Domain.Unit.Parse(scanedTask.Instrument.inputRange.Unit).Symbol;
                point.SequenceNumber = j + 1;
                profile.Points.Add(point);

            }

            profile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;



            // The profile must be on the record before the test data is built, because the
            // constructor below receives it through TestConfiguration.Profile.
            calibrationRecord.TestConfiguration.Profile = profile;

            Cal2.DomainModel.Calibration.TestData.ProcessNew.Pro_Transmitter_TestData testData = new DomainModel.Calibration.TestData.ProcessNew.Pro_Transmitter_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new DomainModel.Calibration.AccuracyGradesSetting());
            // Clearing the process data means that only the rows imported below end up in it.
            testData.SourceProcessData.Clear();

            // The device's OneWay loop mode maps to OneWay division; every other mode maps to
            // Symmetric.
            testData.Profile.DivisionMethod = resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay ? DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay : DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

            int resultLoops = (int)resultData.ResultInfo.runInfo.loopNum;
            int resultCalibrationNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            // Under ISO17025 with a one-way run, the rising reading is used for both directions.
            // Every other case reads a falling list.
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay)
            {
                System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData> setPointDatas = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData>();

                for (int i = 0; i < resultCalibrationNumber; i++)
                {
                    Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData setPointData = new DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData(testData, profile.Points[i]);
                    // Math.Round rounds midpoints to even by default, so this value can differ in
                    // the last digit from the point value rounded above.
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int r = 0; r < resultLoops; r++)
                    {
                        var singlePointData = new Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SingleCyclePointData(testData, profile.Points[i]);
                        singlePointData.SequenceNumber = i + 1;
                        singlePointData.SetPoint = setPointData.SetPoint;
                        // Datas is indexed by cycle r and Ups by set point i, so every cycle must
                        // report a rising reading for every set point.
                        singlePointData.AscRefValue = resultData.ResultInfo.Datas[r].Ups[i].Input;
                        singlePointData.AscRefValueStr = DecimalDigitsRound.Round45(singlePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        singlePointData.AscUUTValue = resultData.ResultInfo.Datas[r].Ups[i].Output;
                        singlePointData.AscUUTValueStr = DecimalDigitsRound.Round45(singlePointData.AscUUTValue, testData.UUTDecimalDigits);
                        // The falling side repeats the rising reading because a one-way run
                        // records no falling pass.
                        singlePointData.DescRefValue = resultData.ResultInfo.Datas[r].Ups[i].Input;
                        singlePointData.DescRefValueStr = DecimalDigitsRound.Round45(singlePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        singlePointData.DescUUTValue = resultData.ResultInfo.Datas[r].Ups[i].Output;
                        singlePointData.DescUUTValueStr = DecimalDigitsRound.Round45(singlePointData.DescUUTValue, testData.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(singlePointData);
                    }

                    setPointDatas.Add(setPointData);
                }
                // Set points are added only after all of them are built, in ascending set-point
                // order.
                for (int j = 0; j < setPointDatas.Count; j++)
                {
                    testData.SourceProcessData.Add(setPointDatas[j]);
                }

            }
            else
            {
                System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData> setPointDatas = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData>();

                for (int i = 0; i < resultCalibrationNumber; i++)
                {
                    Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData setPointData = new DomainModel.Calibration.SetPointData.Pro_Transmitters_SetPointData(testData, profile.Points[i]);
                    setPointData.SetPoint = Math.Round(resultData.ResultInfo.runInfo.Lists[i], 7);
                    setPointData.SequenceNumber = i + 1;
                    for (int r = 0; r < resultLoops; r++)
                    {
                        var singlePointData = new Cal2.DomainModel.Calibration.SetPointData.Pro_Transmitters_SingleCyclePointData(testData, profile.Points[i]);
                        singlePointData.SequenceNumber = i + 1;
                        singlePointData.SetPoint = setPointData.SetPoint;
                        singlePointData.AscRefValue = resultData.ResultInfo.Datas[r].Ups[i].Input;
                        singlePointData.AscRefValueStr = DecimalDigitsRound.Round45(singlePointData.AscRefValue, testData.ReferenceDecimalDigits);
                        singlePointData.AscUUTValue = resultData.ResultInfo.Datas[r].Ups[i].Output;
                        singlePointData.AscUUTValueStr = DecimalDigitsRound.Round45(singlePointData.AscUUTValue, testData.UUTDecimalDigits);

                        // Each cycle is checked on its own, so a cycle with no falling readings
                        // does not affect the other cycles.
                        List<Selbera.Comm.Devices.DPCEX.TPoint> downs = resultData.ResultInfo.Datas[r].Downs;
                        if (downs == null || downs.Count == 0)
                        {
                            // Select(...).ToList() makes a new list, so Reverse reorders only this
                            // copy and leaves the result's Ups order unchanged.
                            downs = resultData.ResultInfo.Datas[r].Ups.Select(item => item).ToList();
                            downs.Reverse();
                        }
                        // Falling readings are read back to front. With 3 set points, i = 0 reads
                        // downs[2] and i = 2 reads downs[0]. When downs is reversed Ups, downs[2]
                        // is Ups[0], so the falling value equals the rising one.
                        singlePointData.DescRefValue = downs[resultCalibrationNumber - i - 1].Input;
                        singlePointData.DescRefValueStr = DecimalDigitsRound.Round45(singlePointData.DescRefValue, testData.ReferenceDecimalDigits);
                        singlePointData.DescUUTValue = downs[resultCalibrationNumber - i - 1].Output;
                        singlePointData.DescUUTValueStr = DecimalDigitsRound.Round45(singlePointData.DescUUTValue, testData.UUTDecimalDigits);

                        setPointData.SetPointDataList.Add(singlePointData);
                    }

                    setPointDatas.Add(setPointData);
                }
                for (int j = 0; j < setPointDatas.Count; j++)
                {
                    testData.SourceProcessData.Add(setPointDatas[j]);
                }
            }

            return testData;
        }

        /// <summary>
        /// Fills the record's ambient info and builds a temperature profile with one indicator
        /// item. It then creates the test data type named by the data program and copies device
        /// readings into its checked indicator items. It returns null if no such type is resolved.
        /// </summary>
        internal Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData Initialize_TemperatureTransmitterWithSensorTestData(ScanedTask scanedTask, TaskResultInfo resultData, CalibrationRecord calibrationRecord){
            // Stays null unless the data program lookup below creates an instance, and null is
            // then returned unchanged.
            TemperatureTestData testData = null;
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile = new DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile();
            profile.TestItems = new List<DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItem>();

            var collections = resultData.ResultInfo.runInfo.Lists;
            // With a null or empty set-value list, no indicator item is added and the profile
            // reaches the test data with no test items.
            if (collections != null && collections.Length > 0)
            {
                profile.PointDivisionMethod = resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay ? DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay : DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

                DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem indicatorItem = new DomainModel.Calibration.Profiles.Temperature.TemperatureIndicatorCalibrationItem();
                indicatorItem.Type = DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationItemType.Indicator;
                indicatorItem.IsEnable = true;
                // The cycle, group and down-trip group counts all take the run's loop number, so
                // each point gets one group per loop.
                indicatorItem.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
                indicatorItem.Groups = (int)resultData.ResultInfo.runInfo.loopNum;
                indicatorItem.DownTripGroups = (int)resultData.ResultInfo.runInfo.loopNum;
                indicatorItem.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                indicatorItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
                // The unit comes from the UUT's measure range, not from the instrument, and the
                // cast throws if UUTInfo is not temperature UUT info.
                var unit = (calibrationRecord.UUTInfo as TemperatureUUTInfo).MeasureRange.Unit.ToString();
                foreach (var setpoint in collections)
                {
                    var calPoint = indicatorItem.NewPoint(setpoint, unit);
                    // A fresh GUID gives each point a unique key, so the dictionary Add below
                    // cannot fail even when two set values are equal.
                    calPoint.InnerID = Guid.NewGuid().ToString();
                    calPoint.Reference = null;
                    calPoint.EReference = null;

                    calPoint.TestGroupProgress = new System.Collections.ObjectModel.ObservableCollection<DomainModel.Calibration.CalibrationPoint.TestGroupProgress>();

                    // Groups are numbered from 1, and the second argument is true for every run
                    // mode except OneWay. The byte cast limits numbering to 255 groups.
                    for (int i = 0; i < indicatorItem.Groups; i++)
                        calPoint.TestGroupProgress.Add(new DomainModel.Calibration.CalibrationPoint.TestGroupProgress((byte)(i + 1), !(resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.OneWay)));

                    indicatorItem.Points.Add(calPoint);
                    // Each point is linked to a one-item list holding this record's UUT ID.
                    indicatorItem.SetPointConfigDicts.Add(calPoint.InnerID, new List<string>() { calibrationRecord.UUTInfo.UUTID });
                }

                profile.TestItems.Add(indicatorItem);
            }

            //reflection load testing
            string programId = calibrationRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
            object viewModel = null;
            // An empty or null program ID skips creation entirely, so the method returns null.
            if (!string.IsNullOrEmpty(programId))
            {
                // The locator resolves the data program's view model by ID; if it fails, testData
                // stays null.
                if (Cal2.Core.Services.ServiceLocator.Instance.Resolve<Cal2.Windows.Interfaces.IViewModelLocator>().TryLocate(programId, out viewModel))
                {
                    DataProgramViewModelBase data = viewModel as DataProgramViewModelBase;
                    if (data != null && data.TestDataReflectionType != null)
                    {
                        // The profile gets the record's configuration before construction, so the
                        // created test data sees it; a configuration already set is kept.
                        if (profile != null && profile.UUTConfiguration == null)
                            profile.UUTConfiguration = calibrationRecord.UUTConfiguration;
                        // The resolved type must have a constructor taking UUT info, profile and
                        // calibration item list. If the created object is not TemperatureTestData,
                        // the 'as' cast leaves testData null.
                        testData = Activator.CreateInstance(data.TestDataReflectionType, calibrationRecord.UUTInfo, profile, calibrationRecord.UUTConfiguration.CalibrationItemList) as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData;
                    }
                }
            }

            if (testData != null)
            {
                foreach (var sourceData in testData.TestItems)
                {
                    // Unchecked items are skipped, and only indicator items are filled; other
                    // checked item types are left as the constructor built them.
                    if (!sourceData.IsCheck) { }
                    else if (sourceData is TemperatureIndicatorTestDataItemBase)
                    {
                        var temperatureIndicatorTestDataItem = sourceData as TemperatureIndicatorTestDataItemBase;
                        #region === temperatureIndicatorTestDataItem ===
                        for (int i = 0; i < temperatureIndicatorTestDataItem.SetPointDatas.Count; i++)
                        {
                            var indicatorSetpoint = temperatureIndicatorTestDataItem.SetPointDatas[i];
                            if (indicatorSetpoint == null || indicatorSetpoint.RoundTripSetPointData == null)
                                continue;
                            for (int j = 0; j < indicatorSetpoint.RoundTripSetPointData.Count; j++)
                            {
                                var roundPoint = indicatorSetpoint.RoundTripSetPointData[j];
                                if (roundPoint == null)
                                    continue;
                                // The round-trip index j is used as the cycle index into Datas, so
                                // there must be at least as many cycles in the result as round
                                // trips per set point.
                                var resultPoint = resultData.ResultInfo.Datas[j];

                                #region ===data===
                                if (roundPoint.AscSetPointData != null)
                                {
                                    var datas = resultPoint.Ups;
                                    var ascData = roundPoint.AscSetPointData;

                                    // Both decimal-digit properties take the device's input
                                    // decimals before the readings are assigned.
                                    ascData.ReferenceDecimalDigits_T = ascData.ReferenceDecimalDigits = (int)resultData.ResultInfo.inputDecimals;
                                    for (int k = 0; k < ascData.RefTemperatureData.Count; k++)
                                    {
                                        var refdata = ascData.RefTemperatureData[k];
                                        // Every reference reading of this set point and direction
                                        // receives the same device input value for cycle j.
                                        refdata.Value = datas[i].Input;
                                    }

                                    // UUT readings are written only when the set point data is
                                    // transmitter data; other set point types keep their UUT
                                    // values.
                                    var tsData = ascData as TemperatureTransmitterSetPointData;
                                    if (tsData != null)
                                    {
                                        for (int k = 0; k < tsData.UUTData.Count; k++)
                                        {
                                            var utdata = tsData.UUTData[k];
                                            utdata.Value = datas[i].Output;
                                        }
                                    }
                                }
                                #endregion

                                #region ===data 1==
                                if (roundPoint.DescSetPointData != null)
                                {
                                    var datas = resultPoint.Downs;
                                    // A cycle with no falling readings reuses its rising readings,
                                    // copied and reversed to match the falling-order indexing.
                                    if (datas == null || datas.Count == 0)
                                    {
                                        datas = resultPoint.Ups.Select(item => item).ToList();
                                        datas.Reverse();
                                    }
                                    var descData = roundPoint.DescSetPointData;

                                    // The falling side uses the same input-decimal setting as the
                                    // rising side.
                                    descData.ReferenceDecimalDigits_T = descData.ReferenceDecimalDigits = (int)resultData.ResultInfo.inputDecimals;
                                    for (int k = 0; k < descData.RefTemperatureData.Count; k++)
                                    {
                                        var refdata = descData.RefTemperatureData[k];
                                        // Falling data is stored in reverse order, so set point i
                                        // reads from index SetPointDatas.Count - 1 - i. This
                                        // assumes Downs has as many entries as there are set
                                        // points. A short Downs list throws here.
                                        refdata.Value = datas[temperatureIndicatorTestDataItem.SetPointDatas.Count - 1 - i].Input;
                                    }

                                    // As on the rising side, only transmitter set point data gets
                                    // UUT output values, and they are read with the same reversed
                                    // index.
                                    var tsData = descData as TemperatureTransmitterSetPointData;
                                    if (tsData != null)
                                    {
                                        for (int k = 0; k < tsData.UUTData.Count; k++)
                                        {
                                            var utdata = tsData.UUTData[k];
                                            utdata.Value = datas[temperatureIndicatorTestDataItem.SetPointDatas.Count - 1 - i].Output;
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }
                }

            }



            return testData;
        }
    }
}
