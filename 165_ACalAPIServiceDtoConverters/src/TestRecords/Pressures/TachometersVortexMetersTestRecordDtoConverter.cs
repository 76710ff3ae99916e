/*
 * Converts tachometer and vortex meter flow test data between the calibration record's domain
 * model and the report DTO, in both directions. The record-to-report method reads the record's As
 * Found and As Left data and flattens each set point and cycle into TachometersVortexMeter DTOs,
 * then calls report.Calculate once. The report-to-record method builds new
 * Process_FLOW_TachometersVortexMeters_TestData objects, stores them in the record's As Found or
 * As Left slot, and calls Calculate on each. Profiles go through a UUTDtoConverter created for
 * PRO_FLOW_TACHO, and the UUT info taken from the report supplies the unit for every calibration
 * point.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.ACal.Dto.Reports;
using System;
using ACalAPIService.DtoConverters.Attributes;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Xml.Serialization;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;
using Selbera.ACal.Dto.Reports.Process.Flow;
using Selbera.ACal.Dto.Reports.Pressures;
using ACalAPIService.DtoConverters.Instruments;
using System.Collections.ObjectModel;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute registers this converter for the Flow_TachometersVortexMeters specification
    /// type.
    /// </summary>
    [ACalAPIService.DtoConverters.Attributes.TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Flow_TachometersVortexMeters)]
    public class TachometersVortexMetersTestRecordDtoConverter : TestRecordDtoConverter
    {

        /// <summary>
        /// Record-to-report direction. Assigning a new TestDataList discards anything already in
        /// the report.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, Selbera.ACal.Dto.Reports.TestReport report)
        {
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As Found comes first, so its profile becomes the DUT test profile whenever it
            // exists; either slot may be null.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> acaltestDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            UUTDtoConverter profileConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_FLOW_TACHO, true);
            // foreach casts each element to Process_FLOW_TachometersVortexMeters_TestData, so
            // non-null slots must be of that type; null slots are skipped by the empty branch.
            foreach (Process_FLOW_TachometersVortexMeters_TestData testData1 in acaltestDataList)
            {
                if (testData1 == null)
                {

                }
                else
                {
                    TachometersVortexMeterTestData testData = new TachometersVortexMeterTestData();
                    testData.ID = testData1.ID;
                    testData.RefDecimals = testData1.ReferenceDecimalDigits;
                    testData.UUTDecimals = testData1.UUTDecimalDigits;
                    // The error percentage precision is fixed at 2 decimals.
                    testData.ErrorPercentDecimals = 2;
                    // Every DataType other than AsFound maps to IsAsLeftData = true.
                    if (testData1.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                    {
                        testData.IsAsLeftData = false;
                    }
                    else
                    {
                        testData.IsAsLeftData = true;
                    }
                    testData.Profile = profileConverter.ConvertProfile(testData1.Profile);
                    // TestProfile is set only while it is still null, so a profile already present
                    // on the DUT info is never overwritten.
                    if (report.DUTInfo.TestProfile == null)
                        report.DUTInfo.TestProfile = testData.Profile;
                    // The cycle count comes from Cycles on the profile viewed as
                    // FLOWInstantaneousFlowmetersCalibrationProfile. That value, not each set
                    // point's list length, sets how many cycle entries are copied.
                    FLOWInstantaneousFlowmetersCalibrationProfile p = testData1.Profile as FLOWInstantaneousFlowmetersCalibrationProfile;
                    int cyleCount = p.Cycles;

                    testData.SourceDataResult = new List<TachometersVortexMeterSetPointResult>();
                    // DTO set points get 1-based Index values. For example, 2 set points with
                    // Cycles = 5 give Index 1 and 2, each with CycleIndex 1..5. Each
                    // SetPointDataList needs at least Cycles entries, and entries past Cycles are
                    // left out.
                    for (int i = 0; i < testData1.SourceProcessData.Count; i++)
                    {
                        FLOWTachometersVortexMeters_SetPointData setpoint1 = testData1.SourceProcessData[i];
                        TachometersVortexMeterSetPointResult x = new TachometersVortexMeterSetPointResult();
                        x.ProcessData = new List<TachometersVortexMeterSingleCycleSetPointData>();
                        x.Index = i + 1;
                        x.SetPoint = setpoint1.SetPoint;
                        for (int j = 0; j < cyleCount; j++)
                        {
                            FLOWTachometersVortexMeters_SingleCyclePointData point = setpoint1.SetPointDataList[j];
                            TachometersVortexMeterSingleCycleSetPointData y = new TachometersVortexMeterSingleCycleSetPointData();
                            y.CycleIndex = j + 1;
                            y.AscRefValue = point.AscRefValue;
                            y.DescRefValue = point.DescRefValue;
                            y.AscUUTValue = point.AscUUTValue;
                            y.DescUUTValue = point.DescUUTValue;
                            y.AscRefEMFValue = point.AscRefEMFValue;
                            y.DescRefEMFValue = point.DescRefEMFValue;
                            x.ProcessData.Add(y);
                        }
                        testData.SourceDataResult.Add(x);
                    }
                    report.TestDataList.Add(testData);
                }
            }
            // Derived values are calculated once, after every data set has been added.
            report.Calculate();
        }

        /// <summary>
        /// Report-to-record direction. Each DTO yields a brand-new domain test data object.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            UUTDtoConverter profileConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_FLOW_TACHO, true);
            // The UUT info is derived once and shared by all rebuilt objects, including the unit
            // lookup for each calibration point.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            // foreach casts each item to TachometersVortexMeterTestData. A later item with the
            // same IsAsLeftData value overwrites the earlier one in the record.
            foreach (TachometersVortexMeterTestData testData in report.TestDataList)
            {
                CalibrationProfileBase profile = profileConverter.ConvertProfile(testData.Profile);
                // The accuracy grade settings start from a new default object, since none come
                // from the DTO.
                Process_FLOW_TachometersVortexMeters_TestData acaltestData = new Process_FLOW_TachometersVortexMeters_TestData(uutInfo, profile, new Cal2.DomainModel.Calibration.AccuracyGradesSetting());
                if (testData.IsAsLeftData)
                {
                    acalRecord.AsLeftData = acaltestData;
                    acaltestData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsLeft;
                }
                else
                {
                    acalRecord.AsFoundData = acaltestData;
                    acaltestData.DataType = Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound;
                }
                acaltestData.ID = testData.ID;
                acaltestData.ReferenceDecimalDigits = testData.RefDecimals;
                acaltestData.UUTDecimalDigits = testData.UUTDecimals;
                // All DTO set points and all their cycles are copied, whatever the profile's
                // Cycles says.
                acaltestData.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<FLOWTachometersVortexMeters_SetPointData>();
                for (int i = 0; i < testData.SourceDataResult.Count; i++)
                {
                    TachometersVortexMeterSetPointResult setpoint = testData.SourceDataResult[i];
                    FLOWTachometersVortexMeters_SetPointData setpoint1 = new FLOWTachometersVortexMeters_SetPointData(acaltestData);
                    setpoint1.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<FLOWTachometersVortexMeters_SingleCyclePointData>();
                    for (int j = 0; j < setpoint.ProcessData.Count; j++)
                    {
                        var point = setpoint.ProcessData[j];
                        FLOWTachometersVortexMeters_SingleCyclePointData point1 = new FLOWTachometersVortexMeters_SingleCyclePointData(acaltestData);
                        // The domain CycleIndex is zero-based (j), unlike the 1-based CycleIndex
                        // the other direction writes.
                        point1.CycleIndex = j;
                        point1.AscRefValue = point.AscRefValue.ToDoubleOrNaN();
                        point1.DescRefValue = point.DescRefValue.ToDoubleOrNaN();
                        point1.AscUUTValue = point.AscUUTValue.ToDoubleOrNaN();
                        point1.DescUUTValue = point.DescUUTValue.ToDoubleOrNaN();
                        point1.AscRefEMFValue = point.AscRefEMFValue.ToDoubleOrNaN();
                        point1.DescRefEMFValue = point.DescRefEMFValue.ToDoubleOrNaN();
                        setpoint1.SetPointDataList.Add(point1);
                    }
                    // The numeric SetPoint is set first because the CalibrationPointInfo uses it
                    // along with the unit of the UUT range, read through PressureGaugeInfo.
                    setpoint1.SetPoint = setpoint.SetPoint.ToDoubleOrNaN();
                    setpoint1.CalibrationPoint = new CalibrationPointInfo(setpoint1.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    acaltestData.SourceProcessData.Add(setpoint1);
                }

                // Calculate runs per test data object, once its SourceProcessData is fully filled.
                acaltestData.Calculate();
            }
        }

    }
}
