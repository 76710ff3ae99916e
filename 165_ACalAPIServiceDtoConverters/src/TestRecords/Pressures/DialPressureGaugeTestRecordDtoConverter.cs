/*
 * Converts dial pressure gauge calibration data between the domain CalibrationRecord and the
 * report DTO, in both directions. The record-to-report overload walks the as-found data and then
 * the as-left data. It regroups each flat list of readings into set points that hold one row per
 * cycle, fills the report's test profile if it is unset, and calls report.Calculate once all
 * entries are added. The report-to-record overload rebuilds one
 * ISO17025_DialPressureGauge_TestData per DTO entry, files it as as-found or as-left by its flag,
 * lays the rows back out flat and calls Calculate on each. Both overloads rely on the same layout:
 * flat row k is cycle k mod cycles of set point k / cycles.
 */
using System.Collections.Generic;

using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;

using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using DialPressureGaugeSetPointData = Selbera.ACal.Dto.Reports.Pressures.DialPressureGaugeSetPointData;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_DialPressureGauge)]
    public class DialPressureGaugeTestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any list already on the report, so entries from an earlier call are dropped
            // rather than appended.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes first, so when both exist its profile is the one copied into
            // DUTInfo.TestProfile below; either slot may be null and is then skipped.
            var datas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, true);

            foreach (var data in datas)
            {
                if (data == null)
                    continue;
                // Data of any other test-data type is skipped, so the report can end up with zero,
                // one or two entries.
                var pData = data as ISO17025_DialPressureGauge_TestData;
                if (pData == null)
                    continue;

                var reportData = new DialPressureGaugeTestData();
                reportData.ID = pData.ID;
                // UUTInfo must be a PressureGaugeInfo: the as-cast gives null for any other type,
                // and the Resolution read below would then throw.
                var uutInfo = data.UUTInfo as PressureGaugeInfo;

                reportData.RefDecimals = data.ReferenceDecimalDigits;
                reportData.UUTDecimals = data.UUTDecimalDigits;
                reportData.Resolution = uutInfo.Resolution;
                // Error percentages always use two decimals, whatever the reference and UUT digit
                // settings are.
                reportData.ErrorPercentDecimals = 2;

                reportData.EstimatedAccuracy = uutInfo.EstimatedAccuracy;

                // Only AsFound maps to false; any other DataType value is reported as as-left.
                if (data.DataType == TestDataType.AsFound)
                {
                    reportData.IsAsLeftData = false;
                }
                else
                {
                    reportData.IsAsLeftData = true;
                }

                reportData.Profile = uutConverter.ConvertProfile(pData.Profile);
                // Only the first converted entry sets the report's profile, and a profile that is
                // already present is kept.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = reportData.Profile;

                // Each list is copied from the global accuracy settings, so later edits to the
                // report's lists do not change GlobalParam.
                reportData.SystemAccuracyLevelList = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyList);
                reportData.SystemAccuracyLevelListTolerance0_90 = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance0_90List);
                reportData.SystemAccuracyLevelListTolerance90_100 = new List<double>(GlobalParam.Instance.DialPressureGauge.Accuracy.SystemAccuracyTolerance90_100List);

                var cycle = pData.Profile.Cycles;
                reportData.PressureDataResult = new List<DialPressureGaugeSetPointResult>();
                // One result per final-result entry; PressureData must hold at least Count ×
                // Cycles rows, or the flat index below goes out of range.
                for (int i = 0; i < pData.PressureDataFinalResult.Count; i++)    //  setpoint
                {
                    var setPointResult = new DialPressureGaugeSetPointResult();
                    setPointResult.ProcessData = new List<DialPressureGaugeSetPointData>();
                    setPointResult.Index = i + 1;
                    for (int j = 0; j < cycle; j++) //  cycle
                    {
                        // Flat index of set point i, cycle j: with 3 cycles, set point i = 1 and
                        // cycle j = 2 read row 1 × 3 + 2 = 5. If Cycles is 0, the inner loop never
                        // runs and the set point gets no rows and no SetPoint.
                        int k = i * cycle + j;
                        // This is written on every cycle, so the reported set point comes from the
                        // last cycle's row.
                        setPointResult.SetPoint = pData.PressureData[k].SetPoint;

                        var processData = new DialPressureGaugeSetPointData();
                        // Report cycle numbers and set-point numbers are 1-based.
                        processData.CycleIndex = j + 1;
                        processData.AscRefValue = pData.PressureData[k].AscRefValue;
                        processData.AscNotTappedValue = pData.PressureData[k].AscNotTappedValue;
                        // The tapped readings are the ones reported as UUT values; the not-tapped
                        // readings are carried separately.
                        processData.AscUUTValue = pData.PressureData[k].AscTappedValue;
                        processData.DescRefValue = pData.PressureData[k].DescRefValue;
                        processData.DescNotTappedValue = pData.PressureData[k].DescNotTappedValue;
                        processData.DescUUTValue = pData.PressureData[k].DescTappedValue;
                        setPointResult.ProcessData.Add(processData);
                    }
                    reportData.PressureDataResult.Add(setPointResult);
                }
                report.TestDataList.Add(reportData);
            }
            // Runs once after both entries are added, so the report computes over the full list.
            report.Calculate();
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIAL_PRESSURE_GAUGE, true);
            // A single uutInfo object is shared by every rebuilt entry.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // Each entry must be a DialPressureGaugeTestData; the as-cast gives null otherwise,
            // and the field reads below would throw.
            foreach (var data in report.TestDataList)
            {
                var profile = uutConverter.ConvertProfile(data.Profile);
                var dialPressureGaugeTestData = data as DialPressureGaugeTestData;
                var acalData = new ISO17025_DialPressureGauge_TestData
                    (
                        uutInfo,
                        profile,
                        GlobalParam.Instance.DialPressureGauge.Accuracy
                    );
                // An entry with the same flag as an earlier one replaces it in the record, so the
                // last one wins.
                if (!data.IsAsLeftData)
                {
                    acalRecord.AsFoundData = acalData;
                    acalData.DataType = TestDataType.AsFound;
                }
                else if (data.IsAsLeftData)
                {
                    acalRecord.AsLeftData = acalData;
                    acalData.DataType = TestDataType.AsLeft;
                }

                // The ID and decimal digits go onto the new data, but EstimatedAccuracy is written
                // onto the shared uutInfo, so the last entry processed sets it for both.
                acalData.ID = data.ID;
                acalData.ReferenceDecimalDigits = dialPressureGaugeTestData.RefDecimals;
                acalData.UUTDecimalDigits = dialPressureGaugeTestData.UUTDecimals;
                (uutInfo as PressureGaugeInfo).EstimatedAccuracy = dialPressureGaugeTestData.EstimatedAccuracy;

                // New collections replace whatever the constructor set up, so only the DTO rows
                // end up in the data.
                acalData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripDialPressureGaugeSetPointData>();
                acalData.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<DialPressureGaugeSetPointFinalResult>();
                for (int i = 0; i < dialPressureGaugeTestData.PressureDataResult.Count; i++)  //  setpoint
                {
                    var setPoint = dialPressureGaugeTestData.PressureDataResult[i];
                    var setPointFinalResult = new DialPressureGaugeSetPointFinalResult();
                    // Rows are appended in set-point-major order, which matches the flat i ×
                    // cycles + j layout read by the other overload.
                    for (int j = 0; j < setPoint.ProcessData.Count; j++)  //  cycle
                    {
                        var setPointdata = new RoundTripDialPressureGaugeSetPointData();
                        setPointdata.TestData = acalData;
                        // The cycle index is stored 0-based from the loop position, so the DTO's
                        // own CycleIndex values are not read; the sequence number is the 1-based i
                        // + 1.
                        setPointdata.CycleIndex = j;
                        setPointdata.SequenceNumber = i + 1;
                        setPointdata.SetPoint = setPoint.SetPoint.ToDoubleOrNaN();
                        // The calibration point pairs the set point with the gauge range's unit as
                        // a string.
                        setPointdata.CalibrationPoint = new CalibrationPointInfo(setPointdata.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                        setPointdata.AscRefValue = setPoint.ProcessData[j].AscRefValue.ToDoubleOrNaN();
                        setPointdata.AscNotTappedValue = setPoint.ProcessData[j].AscNotTappedValue.ToDoubleOrNaN();
                        setPointdata.AscTappedValue = setPoint.ProcessData[j].AscUUTValue.ToDoubleOrNaN();
                        setPointdata.DescRefValue = setPoint.ProcessData[j].DescRefValue.ToDoubleOrNaN();
                        setPointdata.DescNotTappedValue = setPoint.ProcessData[j].DescNotTappedValue.ToDoubleOrNaN();
                        setPointdata.DescTappedValue = setPoint.ProcessData[j].DescUUTValue.ToDoubleOrNaN();

                        // The same row object goes into both the set point's own list and the flat
                        // PressureData list.
                        setPointFinalResult.SetPointDataList.Add(setPointdata);
                        acalData.PressureData.Add(setPointdata);
                    }
                    setPointFinalResult.SetPoint = setPoint.SetPoint.ToDoubleOrNaN();
                    setPointFinalResult.CalibrationPoint = new CalibrationPointInfo(setPointFinalResult.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    acalData.PressureDataFinalResult.Add(setPointFinalResult);
                }
                // Called after every row and final result is in place, so derived results use the
                // complete data.
                acalData.Calculate();
            }
        }
    }
}
