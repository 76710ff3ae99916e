/*
 * Converts tachometer and vortex meter flow test data between the calibration record's domain
 * model and the report DTO, in both directions. The first ConvertTestDatas walks the record's As
 * Found and then As Left data. It copies IDs, decimal digits and every set point with its
 * per-cycle ascending and descending reference, UUT and EMF values into DTO objects, then calls
 * report.Calculate. The second rebuilds domain test data from the report's list, places each
 * object in the record's As Found or As Left slot by its IsAsLeftData flag, and calls Calculate on
 * each one. Both directions translate profiles with a UUTDtoConverter created for
 * PRO_FLOW_INSTANTANEOUS.
 */
using ACalAPIService.DtoConverters.Attributes;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using System.Collections.Generic;
using Selbera.ACal.Dto.Reports;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.TestData;
using Selbera.ACal.Dto.Reports.Process.Flow;
using Cal2.DomainModel.Calibration.SetPointData;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.Profiles;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to the Flow_InstantaneousFlowmeters specification type.
    /// </summary>
    [ACalAPIService.DtoConverters.Attributes.TestRecordConvert(Selbera.ACal.Dto.Reports.TestSpecificationType.Flow_InstantaneousFlowmeters)]
    public class InstantaneousFlowmetersTestRecordDtoConverter : TestRecordDtoConverter
    {

        /// <summary>
        /// Record-to-report direction. It replaces report.TestDataList outright, so any entries
        /// already in the report are dropped.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, Selbera.ACal.Dto.Reports.TestReport report)
        {
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // The fixed order, As Found then As Left, decides which profile lands in
            // report.DUTInfo.TestProfile below; either slot may be null.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> acaltestDataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            UUTDtoConverter profileConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_FLOW_INSTANTANEOUS, true);
            // foreach casts each element to Process_FLOW_InstantaneousFlowmeters_TestData, so each
            // slot must hold that type or be null; a null slot produces no DTO.
            foreach (Process_FLOW_InstantaneousFlowmeters_TestData acaltestData in acaltestDataList)
            {
                if (acaltestData == null)
                {

                }
                else
                {
                    InstantaneousFlowmeterTestData testData = new InstantaneousFlowmeterTestData();
                    testData.ID = acaltestData.ID;
                    testData.RefDecimals = acaltestData.ReferenceDecimalDigits;
                    testData.UUTDecimals = acaltestData.UUTDecimalDigits;
                    // Error percentages always get 2 decimals; the value is not taken from the
                    // record.
                    testData.ErrorPercentDecimals = 2;
                    // Any DataType other than AsFound is treated as As Left.
                    if (acaltestData.DataType == Cal2.DomainModel.Calibration.TestData.TestDataType.AsFound)
                    {
                        testData.IsAsLeftData = false;
                    }
                    else
                    {
                        testData.IsAsLeftData = true;
                    }
                    testData.Profile = profileConverter.ConvertProfile(acaltestData.Profile);
                    // Only the first converted profile is kept on the DUT info: the As Found
                    // profile when present, otherwise the As Left one.
                    if (report.DUTInfo.TestProfile == null)
                        report.DUTInfo.TestProfile = testData.Profile;
                    // The profile's Cycles value, not the length of each set point's list, decides
                    // how many cycle entries are copied.
                    FLOWInstantaneousFlowmetersCalibrationProfile p = acaltestData.Profile as FLOWInstantaneousFlowmetersCalibrationProfile;
                    int cyleCount = p.Cycles;

                    testData.SourceDataResult = new List<InstantaneousFlowmeterSetPointResult>();
                    // Set points are numbered from 1 in the DTO. For example, with 4 set points
                    // and Cycles = 3, the result holds Index 1..4, each with CycleIndex 1..3. Each
                    // SetPointDataList must hold at least Cycles entries, and any entries beyond
                    // Cycles are not copied.
                    for (int i = 0; i < acaltestData.SourceProcessData.Count; i++)
                    {
                        FLOWInstantaneousFlowmeters_SetPointData setpoint1 = acaltestData.SourceProcessData[i];
                        InstantaneousFlowmeterSetPointResult x = new InstantaneousFlowmeterSetPointResult();
                        x.ProcessData = new List<InstantaneousFlowmeterSingleCycleSetPointData>();
                        x.Index = i + 1;
                        x.SetPoint = setpoint1.SetPoint;
                        for (int j = 0; j < cyleCount; j++)
                        {
                            FLOWInstantaneousFlowmeters_SingleCyclePointData point = setpoint1.SetPointDataList[j];
                            InstantaneousFlowmeterSingleCycleSetPointData y = new InstantaneousFlowmeterSingleCycleSetPointData();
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
            // Calculate runs once, after both data sets are in the list, so its results cover the
            // whole report.
            report.Calculate();
        }

        /// <summary>
        /// Report-to-record direction. It builds fresh domain objects instead of updating the
        /// record's existing test data.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            UUTDtoConverter profileConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.PRO_FLOW_INSTANTANEOUS, true);
            // UUT info is read once from the report and shared by every rebuilt test data object
            // and by the unit of each calibration point.
            UUTBaseInfo uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            // Each item in TestDataList must be an InstantaneousFlowmeterTestData, because foreach
            // casts it. If two items share the same IsAsLeftData value, the later one replaces the
            // earlier in the record.
            foreach (InstantaneousFlowmeterTestData testData in report.TestDataList)
            {
                CalibrationProfileBase profile = profileConverter.ConvertProfile(testData.Profile);
                // A new default AccuracyGradesSetting is passed in, since the DTO carries no grade
                // settings.
                Process_FLOW_InstantaneousFlowmeters_TestData acaltestData = new Process_FLOW_InstantaneousFlowmeters_TestData(uutInfo, profile, new Cal2.DomainModel.Calibration.AccuracyGradesSetting());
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
                // This direction copies every set point and cycle in the DTO, with no cap from the
                // profile's Cycles.
                acaltestData.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<FLOWInstantaneousFlowmeters_SetPointData>();
                for (int i = 0; i < testData.SourceDataResult.Count; i++)
                {
                    InstantaneousFlowmeterSetPointResult setpoint = testData.SourceDataResult[i];
                    FLOWInstantaneousFlowmeters_SetPointData setpoint1 = new FLOWInstantaneousFlowmeters_SetPointData(acaltestData);
                    setpoint1.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<FLOWInstantaneousFlowmeters_SingleCyclePointData>();
                    for (int j = 0; j < setpoint.ProcessData.Count; j++)
                    {
                        var point = setpoint.ProcessData[j];
                        FLOWInstantaneousFlowmeters_SingleCyclePointData point1 = new FLOWInstantaneousFlowmeters_SingleCyclePointData(acaltestData);
                        // CycleIndex is stored zero-based here as j, while the other direction
                        // writes j + 1 into the DTO.
                        point1.CycleIndex = j;
                        point1.AscRefValue = point.AscRefValue.ToDoubleOrNaN();
                        point1.DescRefValue = point.DescRefValue.ToDoubleOrNaN();
                        point1.AscUUTValue = point.AscUUTValue.ToDoubleOrNaN();
                        point1.DescUUTValue = point.DescUUTValue.ToDoubleOrNaN();
                        point1.AscRefEMFValue = point.AscRefEMFValue.ToDoubleOrNaN();
                        point1.DescRefEMFValue = point.DescRefEMFValue.ToDoubleOrNaN();
                        setpoint1.SetPointDataList.Add(point1);
                    }
                    // SetPoint is converted before CalibrationPoint is built, because the point
                    // pairs the converted value with the unit of the UUT range, read through
                    // PressureGaugeInfo.
                    setpoint1.SetPoint = setpoint.SetPoint.ToDoubleOrNaN();
                    setpoint1.CalibrationPoint = new CalibrationPointInfo(setpoint1.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    acaltestData.SourceProcessData.Add(setpoint1);
                }

                // Calculate runs for each test data object only after all its set points have been
                // added.
                acaltestData.Calculate();
            }
        }

    }
}
