/*
 * Turns a finished task result read from a calibrator into the calibration record and test data
 * for three kinds of flow gauge. Each method first copies the run's date, temperature and humidity
 * into the record. It then builds a calibration profile from the run's point list and loop count
 * and stores it on the record's test configuration, because the test data object is built from
 * that profile and the record's UUT info. Readings are grouped per set point, with one entry per
 * cycle, and appended to the test data's SourceProcessData after it is cleared. The record is
 * changed in place and the filled test data is returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.Comm.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCEXTaskImportAssistant
{
    public partial class TaskImportHelpers : DPCEXTaskImportViewModel
    {
        #region 转换记录信息

        /// <summary>
        /// Returns instantaneous-flowmeter test data with one set point per runInfo.calibrationNum
        /// and one cycle entry per runInfo.loopNum under each. It needs UUTInfo to be a
        /// FLOWInstantaneousFlowmetersGaugeInfo, runInfo.Lists to hold at least calibrationNum
        /// values, and Datas to hold at least loopNum entries whose Ups hold calibrationNum
        /// readings each.
        /// </summary>
        internal Process_FLOW_InstantaneousFlowmeters_TestData Initialize_FlowInstantTestData(ScanedTask scanedTask, TaskResultInfo resultData,
            CalibrationRecord calibrationRecord)
        {
            //校准记录--常规信息
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            // Cleared rather than left at whatever value the record already held.
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            // Temperature and humidity are stored as text, and the unit is fixed to Celsius
            // without converting the reading.
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            //检查规格
            FLOWInstantaneousFlowmetersCalibrationProfile flowProfile = new FLOWInstantaneousFlowmetersCalibrationProfile();

            // The `as` cast gives null for any other UUT type, so a mismatched UUTInfo throws
            // NullReferenceException here.
            flowProfile.UpValue = (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputUpValue;
            flowProfile.DownValue = (calibrationRecord.UUTInfo as FLOWInstantaneousFlowmetersGaugeInfo).InputDownValue;
            // The unit comes from the scanned instrument's input range rather than from the
            // result, and only its symbol is kept on the profile.
            var equalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit);
            string valueUnit = equalUnit.Symbol;
            flowProfile.ValueUnit = valueUnit;
            flowProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            // The loop below reads exactly this many entries from runInfo.Lists.
            flowProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            flowProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < flowProfile.SetPointNumber; i++)
            {
                // Each profile point is rounded to 7 decimals with RoundDouble45, and sequence
                // numbers start at 1.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((double)resultData.ResultInfo.runInfo.Lists[i], 7));
                point.SequenceNumber = i + 1;
                flowProfile.Points.Add(point);
            }
            // Cycles matches loopNum, which is also the number of cycle entries built under each
            // set point below.
            flowProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            // This must run before testData is constructed, because the constructor is handed
            // TestConfiguration.Profile.
            calibrationRecord.TestConfiguration.Profile = flowProfile;

            // testData supplies ReferenceDecimalDigits and UUTDecimalDigits, which are used below
            // to round the string forms of the readings.
            Process_FLOW_InstantaneousFlowmeters_TestData testData = new Process_FLOW_InstantaneousFlowmeters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile,new AccuracyGradesSetting());

            // Cleared so that SourceProcessData holds only the imported points, whatever the
            // constructor placed there.
            testData.SourceProcessData.Clear();


            int loopTimes = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationTimes = (int)resultData.ResultInfo.runInfo.calibrationNum;

            // Applies only to an ISO17025 record run in reciprocating mode. The else branch fills
            // the same ascending and descending fields, only in a different statement order.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.ReciprocatingCycle)
            {
                //升压和降压类型
                ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> SetPointCollenction = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                for (int m = 0; m < calibrationTimes; m++)
                {
                    FLOWInstantaneousFlowmeters_SetPointData pointData = new FLOWInstantaneousFlowmeters_SetPointData(testData);
                    // Math.Round with no mode rounds midpoints to even, so the last digit can
                    // differ from the profile point built from the same Lists entry with
                    // RoundDouble45.
                    pointData.SetPoint = Math.Round((double)resultData.ResultInfo.runInfo.Lists[m], 7);
                    pointData.SequenceNumber = m + 1;



                    for (int n = 0; n < loopTimes; n++)
                    {
                        // One entry per loop n. Its SequenceNumber is the set point's number, not
                        // the cycle's.
                        FLOWInstantaneousFlowmeters_SingleCyclePointData singleData = new FLOWInstantaneousFlowmeters_SingleCyclePointData(testData);
                        singleData.SequenceNumber = m + 1;
                        singleData.SetPoint = pointData.SetPoint;


                        // Input becomes the reference value and Output the UUT value, taken from
                        // loop n's ascending reading at point m.
                        singleData.AscRefValue = resultData.ResultInfo.Datas[n].Ups[m].Input;
                        // Only the string copies are rounded; the numeric values keep full
                        // precision.
                        singleData.AscRefValueStr = singleData.AscRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = resultData.ResultInfo.Datas[n].Ups[m].Output;
                        singleData.AscUUTValueStr = singleData.AscUUTValue.Round45(testData.UUTDecimalDigits);

                        var downLists = resultData.ResultInfo.Datas[n].Downs;
                        // Without descending readings, a reversed copy of Ups stands in. ToList
                        // builds a new list, so the reversal acts on the copy.
                        if (downLists == null || downLists.Count == 0)
                        {
                            downLists = resultData.ResultInfo.Datas[n].Ups.Select(item => item).ToList();
                            downLists.Reverse();
                        }

                        // Descending readings are indexed from the end. With 3 points, m=0 reads
                        // index 2 and m=2 reads index 0, so the list must hold at least
                        // calibrationTimes entries. With the reversed-Ups fallback and 3 Ups
                        // readings, m=0 reads copy index 2, which is Ups[0]; the descending value
                        // then equals the ascending one.
                        singleData.DescRefValue = downLists[calibrationTimes - m - 1].Input;
                        singleData.DescRefValueStr = singleData.DescRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = downLists[calibrationTimes - m - 1].Output;
                        singleData.DescUUTValueStr = singleData.DescUUTValue.Round45(testData.UUTDecimalDigits);

                        // Cycle entries are kept in loop order under their set point.
                        pointData.SetPointDataList.Add(singleData);
                    }
                    SetPointCollenction.Add(pointData);
                }
                // The points are appended only after all of them are built, in set point order.
                for (int i = 0; i < SetPointCollenction.Count; i++)
                {
                    testData.SourceProcessData.Add(SetPointCollenction[i]);
                }
            }
            else
            {
                //仅升压类型
                ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData> SetPointCollenction = new ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                // Every run that is not an ISO17025 reciprocating run lands here. It still reads
                // descending values from Downs, or from the reversed-Ups fallback.
                for (int m = 0; m < calibrationTimes; m++)
                {
                    FLOWInstantaneousFlowmeters_SetPointData pointData = new FLOWInstantaneousFlowmeters_SetPointData(testData);
                    pointData.SetPoint = Math.Round((double)resultData.ResultInfo.runInfo.Lists[m], 7);
                    pointData.SequenceNumber = m + 1;



                    for (int n = 0; n < loopTimes; n++)
                    {
                        FLOWInstantaneousFlowmeters_SingleCyclePointData singleData = new FLOWInstantaneousFlowmeters_SingleCyclePointData(testData);
                        singleData.SequenceNumber = m + 1;
                        singleData.SetPoint = pointData.SetPoint;


                        // The descending list is resolved before the ascending fields are set.
                        // Either order gives the same values, since neither step changes the
                        // result data.
                        var downLists = resultData.ResultInfo.Datas[n].Downs;
                        if (downLists == null || downLists.Count == 0)
                        {
                            downLists = resultData.ResultInfo.Datas[n].Ups.Select(item => item).ToList();
                            downLists.Reverse();
                        }

                        singleData.AscRefValue = resultData.ResultInfo.Datas[n].Ups[m].Input;
                        singleData.AscRefValueStr = singleData.AscRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = resultData.ResultInfo.Datas[n].Ups[m].Output;
                        singleData.AscUUTValueStr = singleData.AscUUTValue.Round45(testData.UUTDecimalDigits);

                        // The same end-indexing applies as in the reciprocating branch: point m
                        // reads entry calibrationTimes - m - 1.
                        singleData.DescRefValue = downLists[calibrationTimes - m - 1].Input;
                        singleData.DescRefValueStr = singleData.DescRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = downLists[calibrationTimes - m - 1].Output;
                        singleData.DescUUTValueStr = singleData.DescUUTValue.Round45(testData.UUTDecimalDigits);
                        pointData.SetPointDataList.Add(singleData);
                    }
                    SetPointCollenction.Add(pointData);
                }
                for (int i = 0; i < SetPointCollenction.Count; i++)
                {
                    testData.SourceProcessData.Add(SetPointCollenction[i]);
                }
            }
            return testData;

        }
        /// <summary>
        /// Returns volume-totalizer test data with one set point per loop, each holding a single
        /// ascending reading. UUTInfo must be a FLOWVolumeTotalizersGaugeInfo, and Datas must hold
        /// at least loopNum entries, each with at least one Ups reading.
        /// </summary>
        internal Process_FLOW_VolumeTotalizers_TestData Initialize_FlowVTTestData(ScanedTask scanedTask, TaskResultInfo resultData,
            CalibrationRecord calibrationRecord)
        {
            //校准记录--常规信息
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            //检查规格
            FLOWVolumeTotalizersCalibrationProfile flowProfile = new FLOWVolumeTotalizersCalibrationProfile();

            // The company value picks the standard of the UUT profile: one company gets the JJG
            // profile and every other gets ISO17025.
            if (ACalProductInfo.Company == CompanyName.DalsaRixUSA)
            {
                // FirstOrDefault leaves UUTConfiguration null when no differential profile of that
                // standard exists for the UUT type.
                flowProfile.UUTConfiguration =
                    UUTProfileDAO.GetDifferentialUUTProfile(calibrationRecord.UUTInfo.UUTType, true)
                                 .Where(t => t.StandardType == IndustryStandardType.JJG)
                                 .FirstOrDefault();
            }
            else
            {
                flowProfile.UUTConfiguration =
                    UUTProfileDAO.GetDifferentialUUTProfile(calibrationRecord.UUTInfo.UUTType, true)
                                 .Where(t => t.StandardType == IndustryStandardType.ISO17025)
                                 .FirstOrDefault();
            }

            flowProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            flowProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < flowProfile.SetPointNumber; i++)
            {
                // Each of the calibrationNum profile points gets the same set point, the gauge's
                // PulseValue, in Hz. The test data below is instead sized by loopNum.
                flowProfile.Points.Add(new CalibrationPointInfo
                {
                    SetPoint = (calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo).PulseValue,
                    Unit = "Hz"
                });
            }
            flowProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            calibrationRecord.TestConfiguration.Profile = flowProfile;


            Process_FLOW_VolumeTotalizers_TestData testData = new Process_FLOW_VolumeTotalizers_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            testData.SourceProcessData.Clear();
            ObservableCollection<FLOWVolumeTotalizers_SetPointData> SetPointCollenction = new ObservableCollection<FLOWVolumeTotalizers_SetPointData>();

            int loopTimes = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationTimes = (int)resultData.ResultInfo.runInfo.calibrationNum;
            // The set point is TotalFlow divided by KParam as doubles; for example, 100 and 4 give
            // 25. A zero KParam gives infinity, or NaN if TotalFlow is also zero, rather than an
            // exception.
            var val = Convert.ToDouble((calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo).TotalFlow) / Convert.ToDouble((calibrationRecord.UUTInfo as FLOWVolumeTotalizersGaugeInfo).KParam);
            // The loop runs over loops, not calibration points. Loop m becomes set point m+1.
            for (int m = 0; m < loopTimes; m++)
            {
                FLOWVolumeTotalizers_SetPointData pointData = new FLOWVolumeTotalizers_SetPointData(testData);
                pointData.SetPoint = val;
                pointData.SequenceNumber = m + 1;

                FLOWVolumeTotalizers_SingleCyclePointData singleData = new FLOWVolumeTotalizers_SingleCyclePointData(testData);
                // Each set point holds exactly one cycle entry, so its sequence number is always
                // 1.
                singleData.SequenceNumber = 1;
                singleData.SetPoint = pointData.SetPoint;



                // Only the first ascending reading of each loop is read. Descending fields are
                // never set for totalizers.
                singleData.AscRefValue = resultData.ResultInfo.Datas[m].Ups[0].Input;
                singleData.AscRefValueStr = singleData.AscRefValue.Round45(testData.ReferenceDecimalDigits);
                singleData.AscUUTValue = resultData.ResultInfo.Datas[m].Ups[0].Output;
                singleData.AscUUTValueStr = singleData.AscUUTValue.Round45(testData.UUTDecimalDigits);


                pointData.SetPointDataList.Add(singleData);

                SetPointCollenction.Add(pointData);
            }
            // Each set point is appended in loop order after all of them are built.
            for (int i = 0; i < SetPointCollenction.Count; i++)
            {
                testData.SourceProcessData.Add(SetPointCollenction[i]);
            }
            return testData;
        }
        /// <summary>
        /// Builds tachometer/vortex-meter test data the same way as the instantaneous-flowmeter
        /// import: one set point per calibrationNum, one cycle per loopNum, and ascending readings
        /// paired with end-indexed descending readings. It then calls AssignmentData on the result.
        /// UUTInfo must be a FLOWTachometersVortexMetersGaugeInfo.
        /// </summary>
        internal Process_FLOW_TachometersVortexMeters_TestData Initialize_FlowTVTestData(ScanedTask scanedTask, TaskResultInfo resultData,
            CalibrationRecord calibrationRecord)
        {
            //校准记录--常规信息
            calibrationRecord.CalibrationInfo.CalibrationDate = DateTime.Parse(resultData.ResultInfo.userMsg.Date);
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            calibrationRecord.CalibrationInfo.Temperature = resultData.ResultInfo.userMsg.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = TemperatureUnit.C.Display;
            calibrationRecord.CalibrationInfo.Humidity = resultData.ResultInfo.userMsg.Humidity.ToString();

            //检查规格
            FLOWTachometersVortexMetersCalibrationProfile flowProfile = new FLOWTachometersVortexMetersCalibrationProfile();
            // A UUTInfo of another type makes the cast null and throws here.
            flowProfile.UpValue = (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputUpValue;
            flowProfile.DownValue = (calibrationRecord.UUTInfo as FLOWTachometersVortexMetersGaugeInfo).InputDownValue;
            var equalUnit = Unit.Parse(scanedTask.Instrument.inputRange.Unit);
            string valueUnit = equalUnit.Symbol;
            flowProfile.ValueUnit = valueUnit;
            flowProfile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            flowProfile.SetPointNumber = (int)resultData.ResultInfo.runInfo.calibrationNum;
            flowProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            for (int i = 0; i < flowProfile.SetPointNumber; i++)
            {
                // Profile points are rounded with RoundDouble45, while set points below use
                // Math.Round on the same values.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45((double)resultData.ResultInfo.runInfo.Lists[i], 7));
                point.SequenceNumber = i + 1;
                flowProfile.Points.Add(point);
            }
            flowProfile.Cycles = (int)resultData.ResultInfo.runInfo.loopNum;
            calibrationRecord.TestConfiguration.Profile = flowProfile;

            Process_FLOW_TachometersVortexMeters_TestData testData = new Process_FLOW_TachometersVortexMeters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile,new AccuracyGradesSetting());


            // Cleared so that only imported points remain before AssignmentData runs.
            testData.SourceProcessData.Clear();


            int loopTimes = (int)resultData.ResultInfo.runInfo.loopNum;
            int calibrationTimes = (int)resultData.ResultInfo.runInfo.calibrationNum;

            // Both branches fill the same ascending and descending fields for each point and loop.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.ISO17025 && resultData.ResultInfo.runInfo.Mode == Selbera.Comm.Devices.DPCEX.LoopMode.ReciprocatingCycle)
            {
                //升压和降压类型
                ObservableCollection<FLOWTachometersVortexMeters_SetPointData> SetPointCollenction = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                for (int m = 0; m < calibrationTimes; m++)
                {
                    FLOWTachometersVortexMeters_SetPointData pointData = new FLOWTachometersVortexMeters_SetPointData(testData);
                    pointData.SetPoint = Math.Round((double)resultData.ResultInfo.runInfo.Lists[m], 7);
                    pointData.SequenceNumber = m + 1;



                    for (int n = 0; n < loopTimes; n++)
                    {
                        FLOWTachometersVortexMeters_SingleCyclePointData singleData = new FLOWTachometersVortexMeters_SingleCyclePointData(testData);
                        singleData.SequenceNumber = m + 1;
                        singleData.SetPoint = pointData.SetPoint;


                        singleData.AscRefValue = resultData.ResultInfo.Datas[n].Ups[m].Input;
                        singleData.AscRefValueStr = singleData.AscRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = resultData.ResultInfo.Datas[n].Ups[m].Output;
                        singleData.AscUUTValueStr = singleData.AscUUTValue.Round45(testData.UUTDecimalDigits);

                        var downLists = resultData.ResultInfo.Datas[n].Downs;
                        // The reversed copy of Ups replaces missing descending readings, so index
                        // calibrationTimes - m - 1 lands back on the ascending reading of point m.
                        if (downLists == null || downLists.Count == 0)
                        {
                            downLists = resultData.ResultInfo.Datas[n].Ups.Select(item => item).ToList();
                            downLists.Reverse();
                        }

                        // Downs must hold at least calibrationTimes entries, or the index goes out
                        // of range.
                        singleData.DescRefValue = downLists[calibrationTimes - m - 1].Input;
                        singleData.DescRefValueStr = singleData.DescRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = downLists[calibrationTimes - m - 1].Output;
                        singleData.DescUUTValueStr = singleData.DescUUTValue.Round45(testData.UUTDecimalDigits);

                        pointData.SetPointDataList.Add(singleData);
                    }
                    SetPointCollenction.Add(pointData);
                }
                for (int i = 0; i < SetPointCollenction.Count; i++)
                {
                    testData.SourceProcessData.Add(SetPointCollenction[i]);
                }
            }
            else
            {
                //仅升压类型
                ObservableCollection<FLOWTachometersVortexMeters_SetPointData> SetPointCollenction = new ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                // Same layout as the reciprocating branch: calibrationTimes set points, each with
                // loopTimes cycle entries.
                for (int m = 0; m < calibrationTimes; m++)
                {
                    FLOWTachometersVortexMeters_SetPointData pointData = new FLOWTachometersVortexMeters_SetPointData(testData);
                    pointData.SetPoint = Math.Round((double)resultData.ResultInfo.runInfo.Lists[m], 7);
                    pointData.SequenceNumber = m + 1;



                    for (int n = 0; n < loopTimes; n++)
                    {
                        FLOWTachometersVortexMeters_SingleCyclePointData singleData = new FLOWTachometersVortexMeters_SingleCyclePointData(testData);
                        singleData.SequenceNumber = m + 1;
                        singleData.SetPoint = pointData.SetPoint;


                        var downLists = resultData.ResultInfo.Datas[n].Downs;
                        if (downLists == null || downLists.Count == 0)
                        {
                            downLists = resultData.ResultInfo.Datas[n].Ups.Select(item => item).ToList();
                            downLists.Reverse();
                        }

                        singleData.AscRefValue = resultData.ResultInfo.Datas[n].Ups[m].Input;
                        singleData.AscRefValueStr = singleData.AscRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.AscUUTValue = resultData.ResultInfo.Datas[n].Ups[m].Output;
                        singleData.AscUUTValueStr = singleData.AscUUTValue.Round45(testData.UUTDecimalDigits);

                        // End-indexed as above. With 4 points, m=1 reads index 2.
                        singleData.DescRefValue = downLists[calibrationTimes - m - 1].Input;
                        singleData.DescRefValueStr = singleData.DescRefValue.Round45(testData.ReferenceDecimalDigits);
                        singleData.DescUUTValue = downLists[calibrationTimes - m - 1].Output;
                        singleData.DescUUTValueStr = singleData.DescUUTValue.Round45(testData.UUTDecimalDigits);
                        pointData.SetPointDataList.Add(singleData);
                    }
                    SetPointCollenction.Add(pointData);
                }
                for (int i = 0; i < SetPointCollenction.Count; i++)
                {
                    testData.SourceProcessData.Add(SetPointCollenction[i]);
                }
            }
            // Called once SourceProcessData holds every imported point, so it works on the
            // complete set rather than a partial one.
            testData.AssignmentData();
            return testData;

        }
        #endregion


    }
}
