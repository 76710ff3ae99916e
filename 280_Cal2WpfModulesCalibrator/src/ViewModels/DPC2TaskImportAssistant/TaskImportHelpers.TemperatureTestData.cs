/*
 * Turns a DPC2 instrument result (DITResultInfo) into calibration test data for three temperature
 * cases: an indicator with a reference sensor, a plain temperature switch, and a switch with a
 * reference sensor. Each Initialize_ method first builds a calibration profile from the
 * instrument's process settings and, where given, the lab device. The two sensor variants then
 * look up a data program view model by name and create the test data object by reflection from its
 * TestDataReflectionType, so they return null when no such type is found. Measured values are then
 * copied from the result points, which are matched by set value, zero-based repeat index and trip
 * direction or contact state. The plain switch builds Pro_TemperatureSwitch_TestData directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Selbera.Comm.Devices.DPC2;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Common;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Core.Services;
using Selbera.Comm;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Windows.Interfaces;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo.Process;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPC2TaskImportAssistant
{
    public partial class TaskImportHelpers : DPC2TaskImportViewModel
    {
        #region Temperature

        /// <summary>
        /// 第二种示值+参考被检
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="result"></param>
        /// <param name="instrumentInfo"></param>
        /// <returns></returns>
        TemperatureTestData Initialize_TemperatureIndicatorWithSensor(CalibrationRecord calRecord, DITResultInfo result, DITemperatureIndicatorWithSensor instrumentInfo, LabDevice labDevice)
        {
            // Stays null unless the data program lookup below yields a test data type, and then
            // the method returns null.
            TemperatureTestData temperatureTestData = null;

            // Any exception ends the work early, and the method returns whatever
            // temperatureTestData holds at that moment: null if it failed before creation, or the
            // object with the data imported so far.
            try
            {
                #region 创建校准规程

                // The profile gets at most one test item, the indicator item, and only when the
                // process setting lists at least one test point.
                var prof = new TemperatureCalibrationProfile();
                prof.TestItems = new List<TemperatureCalibrationItem>();

                var processSetting = result.TestInfo.ProcessSetting;

                var pointList = result.TestInfo.ProcessSetting.TestPointList;

                if (processSetting != null)
                {
                    if (pointList != null && pointList.Count > 0)
                    {
                        // Any process mode other than DIStroke.OneWay is treated as symmetric.
                        prof.PointDivisionMethod = processSetting.ProcessMode == DIStroke.OneWay ? CalibrationPointDivisionMethod.OneWay : CalibrationPointDivisionMethod.Symmetric;

                        var item = new TemperatureIndicatorCalibrationItem();
                        item.Type = TemperatureCalibrationItemType.Indicator;
                        item.IsEnable = true;
                        // Readings per point come from ReadingTimes, while Repeats sets both the
                        // group count and the down-trip group count.
                        item.Cycles = (int)processSetting.ReadingTimes;
                        item.Groups = (int)processSetting.Repeats;
                        item.DownTripGroups = (int)processSetting.Repeats;
                        item.Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                        item.SetPointConfigDicts = new Dictionary<string, List<string>>();

                        // Every point is created in the unit of the UUT's measure range. If the
                        // UUT info is not a TemperatureUUTInfo, the cast gives null and the
                        // resulting exception lands in the catch below.
                        var unitSymbol = (calRecord.UUTInfo as TemperatureUUTInfo).MeasureRange.Unit.ToString();

                        foreach (var testPoint in pointList)
                        {
                            var point = item.NewPoint(testPoint.SetValue, unitSymbol);
                            // A fresh GUID per point is the key that links the point to its entry
                            // in SetPointConfigDicts.
                            point.InnerID = Guid.NewGuid().ToString();
                            // Both reference objects are cleared, so the point refers to the lab
                            // device only through ReferenceID, which is null when no device is
                            // given.
                            point.Reference = null;
                            point.EReference = null;
                            point.TestGroupProgress = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress>();
                            point.ReferenceID = labDevice?.DeviceID;
                            // Adds one progress entry per group, numbered from 1, so Repeats = 3
                            // gives entries 1, 2 and 3. The second argument is true exactly when
                            // the mode is not one-way.
                            for (int i = 0; i < item.Groups; i++)
                                point.TestGroupProgress.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress((byte)(i + 1), processSetting.ProcessMode != DIStroke.OneWay));

                            item.Points.Add(point);

                            // Each point is configured for this one UUT only. Dictionary.Add would
                            // throw on a repeated key, and the per-point GUID keeps the keys
                            // distinct.
                            item.SetPointConfigDicts.Add(point.InnerID, new List<string>() { calRecord.UUTInfo.UUTID });
                        }

                        prof.TestItems.Add(item);
                    }
                }

                // The lab device is added to the profile's reference sensors, and the list is
                // created on first use. With no device, the list is left as the profile
                // constructor made it.
                if (labDevice != null)
                {
                    if (prof.ReferenceSensors == null)
                        prof.ReferenceSensors = new List<LabDevice>();

                    prof.ReferenceSensors.Add(labDevice);
                }

                // The data program name selects which test data class is built. An empty name
                // leaves the result null.
                var dataProgram = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;


                if (!string.IsNullOrEmpty(dataProgram))
                {
                    object viewModelObject = null;
                    // The locator maps the program name to a view model. Only a
                    // DataProgramViewModelBase with a TestDataReflectionType can supply the class.
                    if (ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out viewModelObject) == true)
                    {
                        var dataprogramViewModelObject = viewModelObject as DataProgramViewModelBase;
                        if (dataprogramViewModelObject != null)
                        {
                            if (dataprogramViewModelObject.TestDataReflectionType != null)
                            {
                                // The record's UUT configuration is attached only if the profile
                                // has none yet, so the reflected constructor sees it through the
                                // profile.
                                if (prof != null && prof.UUTConfiguration == null)
                                    prof.UUTConfiguration = calRecord.UUTConfiguration;

                                // The reflected type needs a public constructor taking the UUT
                                // info, the profile and the calibration item list. A type that is
                                // not a TemperatureTestData gives null through the as cast, and a
                                // missing constructor throws into the catch below.
                                temperatureTestData = Activator.CreateInstance(dataprogramViewModelObject.TestDataReflectionType,
                                    calRecord.UUTInfo, prof, calRecord.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
                            }
                        }
                    }
                }

                #endregion

                #region 导入数据

                if (temperatureTestData != null && result != null)
                {

                    // Only checked items that are indicator items get data. Other items keep what
                    // the constructor gave them.
                    foreach (var t in temperatureTestData.TestItems)
                    {
                        if (!t.IsCheck)
                            continue;

                        if (t is TemperatureIndicatorTestDataItemBase)
                        {
                            #region 温度示值相关

                            var realData = t as TemperatureIndicatorTestDataItemBase;
                            // The result points searched below all come from the single process
                            // point list of the result data.
                            var pointListR = result.ResultData.ProcessPointList;

                            foreach (var spFinalResult in realData.SetPointDatas)
                            {
                                if (spFinalResult == null || spFinalResult.RoundTripSetPointData == null)
                                    continue;

                                // groupIndex is the position in RoundTripSetPointData and is
                                // compared directly with the result's zero-based RepeatIndex, so
                                // group 0 takes the readings of the first repeat.
                                for (int groupIndex = 0; groupIndex < spFinalResult.RoundTripSetPointData.Count; groupIndex++)
                                {
                                    var spv = spFinalResult.RoundTripSetPointData[groupIndex];
                                    if (spv == null)
                                        continue;

                                    if (spv.AscSetPointData != null)
                                    {
                                        // The up-trip slot takes the first result point with the
                                        // same set value, this repeat and the UpTrip direction.
                                        // The doubles are compared with ==, so a set point of
                                        // 100.0 matches only a result set value of exactly 100.0.
                                        // No match gives null, and the helper then leaves the slot
                                        // unchanged.
                                        var atcspData = pointListR.ResultPoints.FirstOrDefault(resultPoint => (resultPoint.SetValue == spFinalResult.CalibrationPoint.SetPoint
                                            && resultPoint.RepeatIndex == groupIndex + 0
                                             && resultPoint.ProcessDirection == ProcessDirection.UpTrip));
                                        ImportDataToSetPointData_TemperatureIndicatorWithSensor(spv.AscSetPointData, atcspData);
                                    }

                                    if (spv.DescSetPointData != null)
                                    {
                                        // The down-trip slot is matched the same way but needs the
                                        // DownTrip direction, so one-way data with only up-trip
                                        // results leaves it untouched.
                                        var atcspData = pointListR.ResultPoints.FirstOrDefault(resultPoint => (resultPoint.SetValue == spFinalResult.CalibrationPoint.SetPoint
                                        && resultPoint.RepeatIndex == groupIndex + 0
                                        && resultPoint.ProcessDirection == ProcessDirection.DownTrip));
                                        ImportDataToSetPointData_TemperatureIndicatorWithSensor(spv.DescSetPointData, atcspData);
                                    }
                                }
                            }

                            #endregion
                        }
                    }
                }

                #endregion       
            }
            catch
            {

            }


            // Returns null when no test data type was resolved or when creating the object failed.
            return temperatureTestData;
        }

        /// <summary>
        /// Copies one result point into a set point slot: first the reference readings, then the
        /// UUT readings if the slot is a transmitter slot. Null arguments make it return without
        /// any change.
        /// </summary>
        void ImportDataToSetPointData_TemperatureTransmitterWithSensor(TemperatureIndicatorSetPointDataBase setPointData, DITResultProcessPoint atcspData)
        {
            if (setPointData == null || atcspData == null)
                return;

            // Reference precision is fixed at 6 digits, while the _T digits follow the
            // instrument's input decimals.
            setPointData.ReferenceDecimalDigits = 6;
            setPointData.ReferenceDecimalDigits_T = atcspData.InputValueDecimals;

            // Values are copied by position and only as far as both lists reach. With 3 reference
            // slots and 2 input values, slots 0 and 1 are set and slot 2 keeps its old value. Null
            // slots are skipped.
            for (int ii = 0; ii < setPointData.RefTemperatureData.Count; ii++)
            {
                var refTD = setPointData.RefTemperatureData[ii];
                if (refTD != null && atcspData.InputProcessValue != null && ii < atcspData.InputProcessValue.Count())
                    refTD.Value = atcspData.InputProcessValue[ii];
            }

            // UUT readings come from OutputProcessValue by the same positional rule, but only when
            // the slot is a TemperatureTransmitterSetPointData.
            var tt = setPointData as TemperatureTransmitterSetPointData;
            if (tt != null)
            {
                for (int ii = 0; ii < tt.UUTData.Count; ii++)
                {
                    var uutData = tt.UUTData[ii];

                    if (uutData != null && atcspData.OutputProcessValue != null && ii < atcspData.OutputProcessValue.Count())
                    {
                        uutData.Value = atcspData.OutputProcessValue[ii];
                    }
                }
            }
        }

        /// <summary>
        /// Does the same work as the transmitter helper above, except that UUT readings are written
        /// only into a TemperatureIndicationControllerSetPointData slot.
        /// </summary>
        void ImportDataToSetPointData_TemperatureIndicatorWithSensor(TemperatureIndicatorSetPointDataBase setPointData, DITResultProcessPoint atcspData)
        {
            if (setPointData == null || atcspData == null)
                return;

            setPointData.ReferenceDecimalDigits = 6;
            setPointData.ReferenceDecimalDigits_T = atcspData.InputValueDecimals;

            for (int ii = 0; ii < setPointData.RefTemperatureData.Count; ii++)
            {
                var refTD = setPointData.RefTemperatureData[ii];
                if (refTD != null && atcspData.InputProcessValue != null && ii < atcspData.InputProcessValue.Count())
                    refTD.Value = atcspData.InputProcessValue[ii];
            }

            // Any other slot type keeps only the reference readings.
            var tic = setPointData as TemperatureIndicationControllerSetPointData;
            if (tic != null)
            {
                for (int ii = 0; ii < tic.UUTData.Count; ii++)
                {
                    var uutData = tic.UUTData[ii];

                    if (uutData != null && atcspData.OutputProcessValue != null && ii < atcspData.OutputProcessValue.Count())
                    {
                        uutData.Value = atcspData.OutputProcessValue[ii];
                    }
                }
            }
        }

        #endregion

        #region Process

        #region 温度开关

        /// <summary>
        /// Builds switch test data with a single set point and fills one set and reset value per
        /// repeat from the OFF contact points of the first contact list.
        /// </summary>
        Pro_TemperatureSwitch_TestData Initialize_TemperatureSwitch(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DITemperatureSwitch instrumentInfo)
        {
            var instrumentInfo_temp = instrumentInfo;
            // The single calibration point takes the switch's set point, dead band and input range
            // unit.
            ProNew_SwitchCalibrationPointInfo test = new ProNew_SwitchCalibrationPointInfo(instrumentInfo_temp.SetPoint, instrumentInfo.InputRange.Unit.Name);
            test.Unit = instrumentInfo.InputRange.Unit.Name;
            test.SetPoint = instrumentInfo_temp.SetPoint;
            test.DeadBandMin = instrumentInfo_temp.DeadbandMin;
            test.DeadBandMax = instrumentInfo_temp.DeadbandMax;
            test.SetPoint = instrumentInfo_temp.SetPoint;
            // Decimals for the set and reset strings come from the first error tolerance, read as
            // a span tolerance. They can differ from the UUT digits used for the switching limits
            // below.
            var decimals = (instrumentInfo_temp.TError.Errors[0].Tolerace as DISpanErrorTolerance).AccuracyDecimals;
            double spOut = double.NaN;
            // The set point is passed through text, so a value whose text does not parse back
            // becomes NaN.
            if (double.TryParse(instrumentInfo_temp.SetPoint.ToString(), out spOut))
            {
                test.SetPoint = spOut;
            }
            else
            {
                test.SetPoint = double.NaN;
            }
            // The point is treated as a high set point.
            test.Type = PressureSwitchSetPointControlType.High;

            Pro_TemperatureSwitchCalibrationProfile prof = new Pro_TemperatureSwitchCalibrationProfile();
            Pro_TemperatureSwitchGaugeInfo switchInfo = calibrationRecord.UUTInfo as Pro_TemperatureSwitchGaugeInfo;
            prof.ProRangeDown = switchInfo.DownValue;
            prof.ProRangeUp = switchInfo.UpValue;
            prof.ProRangeUnit = switchInfo.InputSignalUnit.Symbol;
            // Sets one positive set point and no negative ones, to match the single point added
            // below.
            prof.SetPointNumber = 1;
            prof.NegativeSetPointNumber = 0;
            prof.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            prof.Points.Add(test);

            // Repeats drives both the profile's cycle counts and the number of cycles read below.
            prof.Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;
            prof.SwitchCycle = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            Pro_TemperatureSwitch_TestData testData = new Pro_TemperatureSwitch_TestData(switchInfo, prof, new Cal2.DomainModel.Calibration.AccuracyGradesSetting());
            var Cycles = instrumentResultData.TestInfo.ProcessSetting.Repeats;

            System.Collections.ObjectModel.ObservableCollection<Pro_TemperatureSwitch_SetPointData> SwitchProcessData_T = new System.Collections.ObjectModel.ObservableCollection<Pro_TemperatureSwitch_SetPointData>();

            var resultPointList = instrumentResultData.ResultData.ProcessPointList;
            // Clears the switch data left by the constructor, so the list ends up holding only the
            // set point built here.
            testData.SwitchProcessData.Clear();
            var allContactValues = instrumentResultData.ResultData.ContactPointLists;


            Pro_TemperatureSwitch_SetPointData spd = new Pro_TemperatureSwitch_SetPointData(testData);
            // The set point recorded for the data is the set value of the first point in the first
            // contact list, not the configured set point.
            spd.SetPoint = allContactValues[0].ResultPoints.FirstOrDefault().SetValue;
            spd.SequenceNumber = 1;
            spd.CalibrationPoint = new CalibrationPointInfo();
            spd.CalibrationPoint.SetPoint = spd.SetPoint;
            spd.CalibrationPoint.SequenceNumber = spd.SequenceNumber;
            spd.Type = PressureSwitchSetPointControlType.High;
            // The switching limits are the dead band bounds rounded to the UUT's decimal digits.
            spd.MinSwitchingValue = Cal2.Util.DecimalDigitsRound.RoundDouble(instrumentInfo_temp.DeadbandMin, testData.UUTDecimalDigits);
            spd.MaxSwitchingValue = Cal2.Util.DecimalDigitsRound.RoundDouble(instrumentInfo_temp.DeadbandMax, testData.UUTDecimalDigits);

            // Cycle indices run from 0 to Repeats - 1 and are matched against the zero-based
            // RepeatIndex. For example, Repeats = 3 gives cycles 0, 1 and 2 with sequence numbers
            // 1, 2 and 3.
            for (int cycleIndex = 0; cycleIndex < Cycles; cycleIndex++)//Cycles
            {

                // Each cycle takes the matching OFF contact of its own repeat.
                var contactsU = allContactValues[0].ResultPoints;
                // The cycle's OFF normally closed contact gives the set value, and its OFF
                // normally open contact gives the reset value.
                var contactU = contactsU.Where(t => t.ContactStatus == DITResultContactPoint.CONTACTSTATUS_OFF
                    && t.ContactMode == DITResultContactPoint.CONTACTMODE_NC && t.RepeatIndex == cycleIndex)
                    .FirstOrDefault();

                var contactD = contactsU.Where(t => t.ContactStatus == DITResultContactPoint.CONTACTSTATUS_OFF
                    && t.ContactMode == DITResultContactPoint.CONTACTMODE_NO && t.RepeatIndex == cycleIndex)
                    .FirstOrDefault();
                // Both contacts pass through Initialize_ContactPointData before their ActionValue
                // is read.
                Initialize_ContactPointData(contactU);
                Initialize_ContactPointData(contactD);
                Pro_TemperatureSwitch_SingleCyclePointData spcpd = new Pro_TemperatureSwitch_SingleCyclePointData(testData, test);
                spcpd.SequenceNumber = cycleIndex + 1;
                spcpd.SetPoint = spd.SetPoint;

                // A missing contact or a NaN action value leaves the set value unset for this
                // cycle, but the cycle is still added.
                if ((contactU != null) && (!double.IsNaN(contactU.ActionValue)))
                {

                    spcpd.SetValue = contactU.ActionValue;
                    spcpd.SetValueStr = Cal2.Util.DecimalDigitsRound.Round(spcpd.SetValue, decimals);
                }

                if ((contactD != null) && (!double.IsNaN(contactD.ActionValue)))
                {

                    // The reset value follows the same rule, taken from the normally open contact
                    // and rounded to the tolerance decimals.
                    spcpd.ResetValue = contactD.ActionValue;
                    spcpd.ResetValueStr = Cal2.Util.DecimalDigitsRound.Round(spcpd.ResetValue, decimals);

                }
                spd.SetPointDataList.Add(spcpd);

            }
            // The single set point entry is added to the test data only after all its cycles are
            // filled.
            SwitchProcessData_T.Add(spd);
            for (int i = 0; i < SwitchProcessData_T.Count; i++)
            {
                testData.SwitchProcessData.Add(SwitchProcessData_T[i]);
            }

            return testData;
        }

        #endregion

        #region 温度开关带参考被检

        /// <summary>
        /// 温度开关+参考被检
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="instrumentResultData"></param>
        /// <param name="instrumentInfo"></param>
        /// <returns></returns>
        TemperatureTestData Initialize_TemperatureSwitchWitchSensor(CalibrationRecord calibrationRecord, DITResultInfo instrumentResultData, DITemperatureSwitchWithSensor instrumentInfo, LabDevice labDevice)
        {
            // Stays null unless the data program lookup yields a test data type.
            TemperatureTestData temperatureTestData = null;

            TemperatureCalibrationProfile prof = new TemperatureCalibrationProfile();
            prof.TestItems = new List<TemperatureCalibrationItem>();

            // The switch item comes from GetSwitchCalibrationItemProfile using the repeat count
            // from the instrument info's own test settings, and it is added only if it has points.
            var item = GetSwitchCalibrationItemProfile(instrumentInfo, instrumentInfo.TestInfo.ProcessSetting.Repeats, labDevice);
            if (item.Points.Count > 0)
                prof.TestItems.Add(item);

            if (labDevice != null)
            {
                if (prof.ReferenceSensors == null)
                    prof.ReferenceSensors = new List<LabDevice>();

                prof.ReferenceSensors.Add(labDevice);
            }

            // The same lookup as in the indicator case selects and constructs the test data class
            // by reflection.
            var dataProgram = calibrationRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
            if (!string.IsNullOrEmpty(dataProgram))
            {
                object viewModelObject = null;
                if (ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(dataProgram, out viewModelObject) == true)
                {
                    var dataprogramViewModelObject = viewModelObject as DataProgramViewModelBase;
                    if (dataprogramViewModelObject != null)
                    {
                        if (dataprogramViewModelObject.TestDataReflectionType != null)
                        {
                            if (prof != null && prof.UUTConfiguration == null)
                                prof.UUTConfiguration = calibrationRecord.UUTConfiguration;

                            temperatureTestData = Activator.CreateInstance(dataprogramViewModelObject.TestDataReflectionType,
                                calibrationRecord.UUTInfo, prof, calibrationRecord.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
                        }
                    }
                }
            }

            // This method has no try block, so exceptions from the lookup or the import reach the
            // caller.
            if (temperatureTestData != null)
            {
                foreach (var t in temperatureTestData.TestItems)
                {
                    if (!t.IsCheck)
                        continue;

                    // Two item families are filled through ImportDataToSwitchItem. The base-type
                    // test runs first, and unchecked items and other types are skipped.
                    if (t is TemperatureSwitchTestDataItemBase)
                    {
                        ImportDataToSwitchItem(t as TemperatureSwitchTestDataItemBase, instrumentResultData, instrumentInfo);
                    }
                    else if (t is JJF1632_2017_TemperatureSwitchTestDataItem)
                    {
                        ImportDataToSwitchItem(t as JJF1632_2017_TemperatureSwitchTestDataItem, instrumentResultData, instrumentInfo);
                    }
                }
            }

            // Returns null when the data program name is empty or names no usable test data type.
            return temperatureTestData;
        }
        #endregion

        #endregion
    }
}
