/*
 * Converts digital pressure gauge calibration data between the domain CalibrationRecord and the
 * report DTO, in both directions. Going to the report, the as-found and then the as-left
 * ISO17025_DigitalPressureGauge_TestData are regrouped into set points with one row per cycle. The
 * rows are read from the flat PressureData list at i × cycles + j, and report.Calculate runs once
 * at the end. Going back, each DTO entry becomes new test data filed by its as-left flag, its rows
 * are appended flat in set-point-major order, and Calculate runs per entry. Unlike the dial gauge,
 * no resolution, estimated accuracy or not-tapped values are carried, and cycle numbers come from
 * the rows themselves.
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
using DigitalPressureGaugeSetPointData = Selbera.ACal.Dto.Reports.Pressures.DigitalPressureGaugeSetPointData;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    [TestRecordConvert(TestSpecificationType.Pressure_DigitalPressureGauge)]
    public class DigitalPressureGaugeTestRecordDtoConverter : TestRecordDtoConverter
    {
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any list already on the report, so earlier entries are dropped.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // As-found comes first, so its profile fills DUTInfo.TestProfile when both exist; null
            // slots and other data types are skipped below.
            var datas = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };
            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, true);

            foreach (var data in datas)
            {
                if (data == null)
                    continue;
                var pData = data as ISO17025_DigitalPressureGauge_TestData;
                if (pData == null)
                    continue;

                var reportData = new DigitalPressureGaugeTestData();
                reportData.ID = pData.ID;

                reportData.RefDecimals = data.ReferenceDecimalDigits;
                reportData.UUTDecimals = data.UUTDecimalDigits;
                // Error percentages are fixed at two decimals.
                reportData.ErrorPercentDecimals = 2;

                // Any DataType other than AsFound is reported as as-left.
                if (data.DataType == TestDataType.AsFound)
                {
                    reportData.IsAsLeftData = false;
                }
                else
                {
                    reportData.IsAsLeftData = true;
                }

                reportData.Profile = uutConverter.ConvertProfile(pData.Profile);
                // The profile is set only when none is there yet.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = reportData.Profile;

                var cycle = pData.Profile.Cycles;
                reportData.PressureDataResult = new List<Selbera.ACal.Dto.Reports.Pressures.DigitalPressureGaugeSetPointFinalResult>();
                // PressureData must hold at least Count × Cycles rows, or the flat index below
                // goes out of range.
                for (int i = 0; i < pData.PressureDataFinalResult.Count; i++)    //  setpoint
                {
                    var setPointFinalResult = new Selbera.ACal.Dto.Reports.Pressures.DigitalPressureGaugeSetPointFinalResult();
                    setPointFinalResult.ProcessData = new List<DigitalPressureGaugeSetPointData>();
                    setPointFinalResult.Index = i + 1;
                    for (int j = 0; j < cycle; j++) //  cycle
                    {
                        // For example, with 2 cycles, set point i = 2 and cycle j = 1 read row 2 ×
                        // 2 + 1 = 5.
                        int k = i * cycle + j;
                        // This is overwritten on each cycle, so the last cycle's row gives the
                        // reported set point.
                        setPointFinalResult.SetPoint = pData.PressureData[k].SetPoint;

                        var processData = new DigitalPressureGaugeSetPointData();
                        // The row's own 0-based cycle index is shown 1-based, rather than the loop
                        // position.
                        processData.CycleIndex = pData.PressureData[k].CycleIndex+1;
                        processData.AscRefValue = pData.PressureData[k].AscRefValue;
                        processData.AscUUTValue = pData.PressureData[k].AscUUTValue;
                        processData.DescRefValue = pData.PressureData[k].DescRefValue;
                        processData.DescUUTValue = pData.PressureData[k].DescUUTValue;
                        setPointFinalResult.ProcessData.Add(processData);
                    }
                    reportData.PressureDataResult.Add(setPointFinalResult);
                }
                report.TestDataList.Add(reportData);
            }
            // Runs once, after all entries are added.
            report.Calculate();
        }

        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var uutConverter = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_DIGITAL_PREESURE_GAUGE, true);
            // This uutInfo is shared by all rebuilt entries and must be a PressureGaugeInfo for
            // the unit lookups below.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (var data in report.TestDataList)
            {
                var profile = uutConverter.ConvertProfile(data.Profile);
                // Each entry must be a DigitalPressureGaugeTestData; otherwise the cast gives null
                // and the reads below throw.
                var digitalPressureGaugeTestData = data as DigitalPressureGaugeTestData;
                var acalData = new ISO17025_DigitalPressureGauge_TestData
                    (
                        uutInfo,
                        profile,
                        GlobalParam.Instance.DigitalPressureGauge.Accuracy,
                        null
                    );
                // A later entry with the same flag replaces an earlier one in the record.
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

                acalData.ID = data.ID;
                acalData.ReferenceDecimalDigits = digitalPressureGaugeTestData.RefDecimals;
                acalData.UUTDecimalDigits = digitalPressureGaugeTestData.UUTDecimals;

                // New collections replace the constructor's, so they hold only the DTO rows.
                acalData.PressureData = new System.Collections.ObjectModel.ObservableCollection<RoundTripDigitalPressureGaugeSetPointData>();
                acalData.PressureDataFinalResult = new System.Collections.ObjectModel.ObservableCollection<SetPointFinalResult>();
                for (int i = 0; i < digitalPressureGaugeTestData.PressureDataResult.Count; i++)  //  setpoint
                {
                    var setPoint = digitalPressureGaugeTestData.PressureDataResult[i];
                    // The domain result type is held as SetPointFinalResult to match the
                    // collection's element type.
                    SetPointFinalResult setPointFinalResult = new Cal2.DomainModel.Calibration.SetPointData.DigitalPressureGaugeSetPointFinalResult();
                    for (int j = 0; j < setPoint.ProcessData.Count; j++)  //  cycle
                    {
                        var setPointdata = new RoundTripDigitalPressureGaugeSetPointData();
                        setPointdata.TestData = acalData;
                        // The cycle index is shown 1-based in the report and is stored 0-based.
                        setPointdata.CycleIndex = setPoint.ProcessData[j].CycleIndex - 1;
                        // The sequence number is the set point's 1-based report Index, not the
                        // loop position.
                        setPointdata.SequenceNumber = setPoint.Index;
                        setPointdata.SetPoint = setPoint.SetPoint.ToDoubleOrNaN();
                        setPointdata.CalibrationPoint = new CalibrationPointInfo(setPointdata.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                        setPointdata.AscRefValue = setPoint.ProcessData[j].AscRefValue.ToDoubleOrNaN();
                        setPointdata.AscUUTValue = setPoint.ProcessData[j].AscUUTValue.ToDoubleOrNaN();
                        setPointdata.DescRefValue = setPoint.ProcessData[j].DescRefValue.ToDoubleOrNaN();
                        setPointdata.DescUUTValue = setPoint.ProcessData[j].DescUUTValue.ToDoubleOrNaN();
                        // Rows go into the flat list in set-point-major order, matching the i ×
                        // cycles + j reading in the other overload.
                        acalData.PressureData.Add(setPointdata);
                    }
                    setPointFinalResult.SetPoint = setPoint.SetPoint.ToDoubleOrNaN();
                    setPointFinalResult.CalibrationPoint = new CalibrationPointInfo(setPointFinalResult.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    acalData.PressureDataFinalResult.Add(setPointFinalResult);
                }
                // Computed once all rows and final results for this entry are in place.
                acalData.Calculate();
            }
        }
    }
}
