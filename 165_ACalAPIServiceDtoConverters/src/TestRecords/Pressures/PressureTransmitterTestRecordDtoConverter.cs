/*
 * Converts pressure transmitter calibration test data between the domain calibration record and
 * the report DTO, in both directions. Going from record to report, it takes the as-found and
 * as-left data and converts each profile. Where the profile leaves the transmitter type unset, it
 * fills in the transmitter type and HART type, then regroups the flat per-cycle readings into one
 * result per set point before the report recalculates. Going from report to record, it builds new
 * domain test data from each report entry, flattens the per-set-point readings back into one list,
 * and has the test data recalculate. Both directions get their profile converter from the same
 * pressure transmitter UUT converter factory.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using Selbera.ACal.Dto.Data.Enum;
using Selbera.ACal.Dto.Profiles.Pressures;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.Pressures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// The attribute ties this converter to the pressure transmitter test specification type.
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Pressure_Transmitter)]
    public class PressureTransmitterTestRecordDtoConverter : TestRecordDtoConverter
    {
        #region TestData

        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // Replaces any existing list, so entries already in the report are discarded rather
            // than merged.
            report.TestDataList = new List<Selbera.ACal.Dto.Reports.TestDataBase>();

            // As-found comes first, so when both are present its profile is the one that can be
            // copied to the report's DUT info below.
            List<Cal2.DomainModel.Calibration.TestData.TestDataBase> tds = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase>() { acalRecord.AsFoundData, acalRecord.AsLeftData };

            var uutConterver = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_TRANSMITTER, true);

            foreach (var item in tds)
            {
                // Missing data, or data of another test data type, is skipped without error,
                // leaving the report with zero, one or two entries.
                if (item == null)
                    continue;

                var td = item as ISO17025_PressureTransmitter_TestData;
                if (td == null)
                    continue;

                TransmitterPressureTestData tdDto = new TransmitterPressureTestData();
                tdDto.ID = td.ID;

                var uutInfo = (item.UUTInfo) as PressureTransmitterInfo;

                tdDto.RefDecimals = item.ReferenceDecimalDigits;
                tdDto.UUTDecimals = item.UUTDecimalDigits;
                // Error percentages always get two decimals, independent of the record's digit
                // settings.
                tdDto.ErrorPercentDecimals = 2;

                // Any data type other than AsFound is reported as as-left.
                if (item.DataType == TestDataType.AsFound)
                {
                    tdDto.IsAsLeftData = false;
                }
                else
                {
                    tdDto.IsAsLeftData = true;
                }
                tdDto.Profile = uutConterver.ConvertProfile(td.Profile);

                // A profile that already names a transmitter type is kept as is; only None is
                // filled in from the UUT info's sub-type.
                if ((tdDto.Profile as PressureTransmitterTestProfile).TransmitterType == TransmitterType.None)
                {
                    switch (uutInfo.TransmitterType.UUTTypeID)
                    {
                        case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_GENERAL:
                            (tdDto.Profile as PressureTransmitterTestProfile).TransmitterType = TransmitterType.General;
                            break;
                        case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_HART:
                            (tdDto.Profile as PressureTransmitterTestProfile).TransmitterType = TransmitterType.HART;

                            // Unknown HART process item IDs fall back to Loop, the same result as
                            // 40.
                            switch (uutInfo.HARTProcessItem.ID)
                            {
                                case 10:
                                    (tdDto.Profile as PressureTransmitterTestProfile).HARTType = HARTProcessType.PV;
                                    break;
                                case 20:
                                    (tdDto.Profile as PressureTransmitterTestProfile).HARTType = HARTProcessType.AO;
                                    break;
                                case 30:
                                    (tdDto.Profile as PressureTransmitterTestProfile).HARTType = HARTProcessType.Percent;
                                    break;
                                case 40:
                                    (tdDto.Profile as PressureTransmitterTestProfile).HARTType = HARTProcessType.Loop;
                                    break;
                                default:
                                    (tdDto.Profile as PressureTransmitterTestProfile).HARTType = HARTProcessType.Loop;
                                    break;
                            }
                            break;
                        case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_PROFIBUS:
                            (tdDto.Profile as PressureTransmitterTestProfile).TransmitterType = TransmitterType.Profibus;
                            break;
                        case Cal2.Wpf.ModuleBase.SubUUTTypeConstant.P_TRANSMITTER_FF:
                            (tdDto.Profile as PressureTransmitterTestProfile).TransmitterType = TransmitterType.FF;
                            break;
                        // Unrecognised sub-types are reported as General.
                        default:
                            (tdDto.Profile as PressureTransmitterTestProfile).TransmitterType = TransmitterType.General;
                            break;
                    }
                }

                // Only the first converted profile reaches the DUT info; a later as-left profile
                // does not replace it.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = tdDto.Profile;

                // PressureData is read as a flat list of consecutive rows, one per cycle, grouped
                // by set point in set-point order, so it needs at least
                // PressureDataFinalResult.Count times cycles rows.
                int cycles = td.Profile.Cycles;

                tdDto.PressureDataResult = new List<TransmitterPressureGaugeSetPointResult>();
                for (int i = 0; i < td.PressureDataFinalResult.Count; i++)
                {
                    var setpointFinalResults = td.PressureDataFinalResult[i];

                    TransmitterPressureGaugeSetPointResult spResult = new TransmitterPressureGaugeSetPointResult();

                    spResult.ProcessData = new List<TransmitterPressureGaugeSetPointData>();
                    // Report indexes are one-based: the first set point gets 1.
                    spResult.Index = i + 1;
                    for (int j = 0; j < cycles; j++)
                    {
                        // With 3 cycles, the second set point (i = 1) reads rows 3, 4 and 5.
                        int index = i * cycles + j;
                        // Written on every cycle, so the value kept comes from that set point's
                        // last cycle row.
                        spResult.SetPoint = td.PressureData[index].SetPoint;

                        TransmitterPressureGaugeSetPointData spData = new TransmitterPressureGaugeSetPointData();
                        // The record counts cycles from zero and the report from one, so a stored
                        // 0 becomes 1 here. The reverse direction subtracts one again.
                        spData.CycleIndex = td.PressureData[index].CycleIndex + 1;
                        spData.AscRefValue = td.PressureData[index].AscRefValue;
                        // The reference EMF readings become the report's reference output values.
                        spData.AscRefOutputValue = td.PressureData[index].AscRefEMF;
                        spData.AscUUTValue = td.PressureData[index].AscUUTValue;

                        spData.DescRefValue = td.PressureData[index].DescRefValue;
                        spData.DescRefOutputValue = td.PressureData[index].DescRefEMF;
                        spData.DescUUTValue = td.PressureData[index].DescUUTValue;

                        spResult.ProcessData.Add(spData);
                    }
                    tdDto.PressureDataResult.Add(spResult);
                }
                report.TestDataList.Add(tdDto);
            }

            // Recomputes the report's derived results once, after every entry has been added.
            report.Calculate();
        }

        /// <summary>
        /// Each report entry produces a new domain test data object; existing as-found or as-left
        /// data in the record is not updated in place.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
                        UUTDtoConverter uutConterver = UUTDtoConverter.CreateConverter(Cal2.Wpf.ModuleBase.UUTTypeConstant.P_TRANSMITTER, true);

            // The UUT info is read once from the DUT info and shared by every entry; below it is
            // cast to PressureGaugeInfo for the range unit.
            UUTBaseInfo uutinfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            foreach (var item in report.TestDataList)
            {
                // The profile comes from the entry itself, not from the report's DUT info.
                var p = uutConterver.ConvertProfile(item.Profile);
                var d = item as TransmitterPressureTestData;

                // A new test data object is created per report entry, with the accuracy grade
                // taken from the global pressure transmitter setting, as the data program does.
                ISO17025_PressureTransmitter_TestData td = new ISO17025_PressureTransmitter_TestData(uutinfo, p, GlobalParam.Instance.PressureTransmitter.Accuracy);
                // If two entries carry the same flag, the later one replaces the earlier in the
                // record.
                if (item.IsAsLeftData == false)
                {
                    acalRecord.AsFoundData = td;
                    td.DataType = TestDataType.AsFound;
                }
                else if (item.IsAsLeftData == true)
                {
                    acalRecord.AsLeftData = td;
                    td.DataType = TestDataType.AsLeft;
                }
                td.ID = item.ID;

                td.ReferenceDecimalDigits = d.RefDecimals;
                td.UUTDecimalDigits = d.UUTDecimals;

                // Both collections start empty, so the readings are rebuilt only from this report
                // entry.
                td.PressureData = new ObservableCollection<RoundTripPressureTransmitterSetPointData>();
                td.PressureDataFinalResult = new ObservableCollection<SetPointFinalResult>();

                for (int i = 0; i < d.PressureDataResult.Count; i++)
                {
                    var setpointFinalResults = d.PressureDataResult[i];

                    SetPointFinalResult spResult = new SetPointFinalResult();

                    for (int j = 0; j < setpointFinalResults.ProcessData.Count; j++)
                    {
                        int index = i * setpointFinalResults.ProcessData.Count + j;
                        RoundTripPressureTransmitterSetPointData sp = new RoundTripPressureTransmitterSetPointData();
                        // Each reading is linked to the test data it is added to.
                        sp.TestData = td;
                        // Undoes the report's one-based cycle numbering, so report cycle 1 is
                        // stored as 0.
                        sp.CycleIndex = setpointFinalResults.ProcessData[j].CycleIndex - 1;

                        // The set point's one-based report index becomes the sequence number of
                        // every reading in it; all cycles of the first set point get 1.
                        sp.SequenceNumber = setpointFinalResults.Index;
                        sp.SetPoint = setpointFinalResults.SetPoint.ToDoubleOrNaN();

                        // The calibration point pairs the set point with the UUT range unit as
                        // text.
                        sp.CalibrationPoint = new CalibrationPointInfo(sp.SetPoint, (uutinfo as PressureGaugeInfo).Range.Unit.ToString());

                        sp.AscRefValue = setpointFinalResults.ProcessData[j].AscRefValue.ToDoubleOrNaN();
                        sp.AscUUTValue = setpointFinalResults.ProcessData[j].AscUUTValue.ToDoubleOrNaN();

                        sp.DescRefValue = setpointFinalResults.ProcessData[j].DescRefValue.ToDoubleOrNaN();
                        sp.DescUUTValue = setpointFinalResults.ProcessData[j].DescUUTValue.ToDoubleOrNaN();

                        td.PressureData.Add(sp);
                    }
                    
                    // The final result gets only its set point and calibration point here; its
                    // other values are not copied from the report.
                    spResult.SetPoint = setpointFinalResults.SetPoint.ToDoubleOrNaN();
                    spResult.CalibrationPoint = new CalibrationPointInfo(spResult.SetPoint, (uutinfo as PressureGaugeInfo).Range.Unit.ToString());
                    
                    td.PressureDataFinalResult.Add(spResult);
                }
                
                // Runs once per entry, after all readings and final results are in place.
                td.Calculate();//计算，从而生成完整的数据
            }
        }

        #endregion
    }
}
