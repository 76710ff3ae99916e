/*
 * Converts digital indicator calibration test data both ways between the domain calibration record
 * and the report DTO, tagged with TestRecordConvert for the JJG617_96 digital indicator
 * specification. One ConvertTestDatas walks the as-found and as-left data and copies the profile,
 * test item states, per-set-point cycle readings, switch readings, insulation resistance and
 * stability values into DigitalTempIndicatorTestData entries. It then calls report.Calculate. The
 * other walks the report entries, rebuilds domain test data into the as-found or as-left slot
 * chosen by IsAsLeftData, and calls Calculate on each rebuilt item. Both directions build the UUT
 * converter with the same arguments, and each copies switch data only when the set-point item is
 * tested.
 */
using Cal2.DomainModel.Calibration;
using Selbera.ACal.Dto;
using ACalAPIService.DtoConverters.Attributes;
using Selbera.ACal.Dto.Reports;
using ACalAPIService.DtoConverters.Instruments;
using Cal2.DomainModel.Calibration.Profiles;
using Selbera.ACal.Dto.Reports.Process.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.SetPointData;
using Selbera.ACal.Dto.Data;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace ACalAPIService.DtoConverters.TestRecords.Pressures
{
    /// <summary>
    /// 数字指示仪表数据转换器
    /// </summary>
    [TestRecordConvert(TestSpecificationType.Process_DigitalIndicator_JJG617_96)]
    public class JJG617_96_TestRecordDtoConverter : TestRecordDtoConverter
    {
        #region TestRecordDtoConverter 成员

        /// <summary>
        /// Fills report.TestDataList from the record's as-found data and then its as-left data, so
        /// the report lists them in that order, and ends with a single report.Calculate once every
        /// entry is added.
        /// </summary>
        public override void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {
            // The list is replaced rather than appended to, so any entries already in the report
            // are dropped.
            report.TestDataList = new System.Collections.Generic.List<Selbera.ACal.Dto.Reports.TestDataBase>();
            // Either slot may be null here; null slots are skipped inside the loop instead of
            // being filtered out now.
            var dataList = new List<Cal2.DomainModel.Calibration.TestData.TestDataBase> 
            { 
                acalRecord.AsFoundData,
                acalRecord.AsLeftData
            };
            // The reverse method creates its converter with the same arguments, so profiles
            // convert with the same settings in both directions.
            var uutConverter = UUTDtoConverter.CreateConverter(400010, true);
            // The foreach casts each element to Pro_DigitalIndicator_TestData; a null passes the
            // cast and is skipped below, while test data of another type throws
            // InvalidCastException.
            foreach (Pro_DigitalIndicator_TestData acalTestData in dataList)
            {
                if (acalTestData == null) continue;
                var data = new DigitalTempIndicatorTestData();
                data.ID = acalTestData.ID;
                data.RefDecimals = acalTestData.ReferenceDecimalDigits;
                data.UUTDecimals = acalTestData.UUTDecimalDigits;
                // Error percentages always use two decimals, whatever digit settings the record
                // holds.
                data.ErrorPercentDecimals = 2;
                // Any DataType other than AsFound, including AsLeft, marks the entry as as-left
                // data.
                if (acalTestData.DataType == TestDataType.AsFound)
                    data.IsAsLeftData = false;
                else
                    data.IsAsLeftData = true;

                #region Profile
                data.Profile = uutConverter.ConvertProfile(acalTestData.Profile);
                // The report's DUT profile comes from the first non-null test data processed,
                // normally as-found, and later entries do not overwrite it.
                if (report.DUTInfo.TestProfile == null)
                    report.DUTInfo.TestProfile = data.Profile;
                #endregion

                #region 项目判定
                // Each state goes through the base class's TestItemStateConvert; the converted
                // states decide below which optional blocks get filled.
                data.TestItemOfAppearanceCheck = TestItemStateConvert(acalTestData.TestItemOfAppearanceCheck);
                data.TestItemOfReadingError = TestItemStateConvert(acalTestData.TestItemOfReadingError);
                data.TestItemOfHysteresisError = TestItemStateConvert(acalTestData.TestItemOfHysteresisError);
                data.TestItemOfInsulationResistance = TestItemStateConvert(acalTestData.TestItemOfInsulationResistance);
                data.TestItemOfInsulationStrength = TestItemStateConvert(acalTestData.TestItemOfInsulationStrength);
                data.TestItemOfStability = TestItemStateConvert(acalTestData.TestItemOfStability);
                data.TestItemOfKeepWorking = TestItemStateConvert(acalTestData.TestItemOfKeepWorking);
                data.TestItemOfSetPoint = TestItemStateConvert(acalTestData.TestItemOfSetPoint);
                data.TestItemOfSwitch = TestItemStateConvert(acalTestData.TestItemOfSwitch);
                #endregion

                #region 示值误差数据
                // The profile must be a Pro_Digital_IndicatorCalibrationProfile; with any other
                // type the as-cast yields null and reading Cycles throws NullReferenceException.
                var profile = acalTestData.Profile as Pro_Digital_IndicatorCalibrationProfile;
                int cycle = profile.Cycles;

                data.SourceDataResult = new List<DigitalTempIndicatorSetPointResult>();
                // Example: with two set points and Cycles = 3, SourceDataResult gets entries with
                // Index 1 and 2, and each holds ProcessData rows with CycleIndex 1, 2 and 3.
                for (int i = 0; i < acalTestData.SourceProcessData.Count; i++)
                {
                    // Each source entry must be a Pro_DigitalIndicator_SetPointData; otherwise the
                    // as-cast gives null and the next property read throws.
                    var bySetPointData = acalTestData.SourceProcessData[i] as Pro_DigitalIndicator_SetPointData;
                    var setPointData = new DigitalTempIndicatorSetPointResult();
                    setPointData.ProcessData = new List<SingleCycleSetPointData>();
                    // DTO indexes are 1-based, shifted up from the 0-based list position.
                    setPointData.Index = i + 1; ;
                    setPointData.SetPoint = bySetPointData.SetPoint;
                    setPointData.UUTRefValue = bySetPointData.UUTRefValue;
                    setPointData.UUTRefElectricValue = bySetPointData.UUTRefElectricValue;
                    setPointData.UUTRefMEFValue = bySetPointData.UUTRefMEFValue;
                    for (int j = 0; j < cycle; j++)
                    {
                        // Cycle rows are looked up at j, so each set point's own
                        // SetPointDataList must hold at least cycle entries. Example:
                        // with 3 cycles, every set point reads rows 0, 1 and 2, and a shorter
                        // list throws.
                        int index = j;
                        // A row of a different single-cycle type becomes null from this as-cast
                        // and throws on the first value read.
                        var bySingleCycle = bySetPointData.SetPointDataList[index] as Pro_DigitalIndicator_SingleCyclePointData;
                        var singleCycle = new SingleCycleSetPointData();
                        singleCycle.CycleIndex = j + 1;

                        singleCycle.AscRefValue = bySingleCycle.AscRefValue;
                        singleCycle.DescRefValue = bySingleCycle.DescRefValue;

                        singleCycle.AscRefEMFValue = bySingleCycle.AscRefEMFValue;
                        singleCycle.DescRefEMFValue = bySingleCycle.DescRefEMFValue;
                        singleCycle.AscUUTValue = bySingleCycle.AscUUTValue;
                        singleCycle.DescUUTValue = bySingleCycle.DescUUTValue;

                        setPointData.ProcessData.Add(singleCycle);
                    }
                    data.SourceDataResult.Add(setPointData);
                }
                #endregion

                // Switch readings are copied only when the set-point item, not the switch item, is
                // tested; otherwise this method leaves SwitchDataResult unassigned.
                if (data.TestItemOfSetPoint != TestItemState.NotTesting)
                {
                    #region  开关机误差数据
                    // cycle is reused and now holds the switch cycle count, so each switch set
                    // point must hold at least SwitchCycle rows.
                    cycle = profile.SwitchCycle;

                    data.SwitchDataResult = new List<DigitalTempIndicatorSwitchSetPointResult>();
                    for (int i = 0; i < acalTestData.SwitchProcessData.Count; i++)
                    {
                        var bySetPointData = acalTestData.SwitchProcessData[i];
                        var setPointData = new DigitalTempIndicatorSwitchSetPointResult();
                        setPointData.ProcessData = new List<SingleCycleSwitchSetPointData>();
                        // Switch results use the same 1-based Index and CycleIndex numbering as
                        // the source results.
                        setPointData.Index = i + 1; ;
                        setPointData.SetPoint = bySetPointData.SetPoint;
                        setPointData.UUTRefValue = bySetPointData.UUTRefValue;
                        setPointData.UUTRefElectricValue = bySetPointData.UUTRefElectricValue;
                        setPointData.UUTRefMEFValue = bySetPointData.UUTRefMEFValue;
                        for (int j = 0; j < cycle; j++)
                        {
                            int index = j;
                            // Switch rows must be ProSwitch_DigitalIndicator_SingleCyclePointData;
                            // besides the fields source rows carry, they add the AscCJCValue and
                            // DescCJCValue pair.
                            var bySingleCycle = bySetPointData.SetPointDataList[index] as ProSwitch_DigitalIndicator_SingleCyclePointData;
                            var singleCycle = new SingleCycleSwitchSetPointData();
                            singleCycle.CycleIndex = j + 1;

                            singleCycle.AscRefValue = bySingleCycle.AscRefValue;
                            singleCycle.DescRefValue = bySingleCycle.DescRefValue;

                            singleCycle.AscCJCValue = bySingleCycle.AscCJCValue;
                            singleCycle.DescCJCValue = bySingleCycle.DescCJCValue;

                            singleCycle.AscRefEMFValue = bySingleCycle.AscRefEMFValue;
                            singleCycle.DescRefEMFValue = bySingleCycle.DescRefEMFValue;
                            singleCycle.AscUUTValue = bySingleCycle.AscUUTValue;
                            singleCycle.DescUUTValue = bySingleCycle.DescUUTValue;

                            setPointData.ProcessData.Add(singleCycle);
                        }
                        data.SwitchDataResult.Add(setPointData);
                    }
                    #endregion
                }

                // Only this direction sets the limit, as a fixed constant; the limit and the
                // measured value are filled only when insulation resistance is tested.
                if (data.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    data.InsulationResistanceLimitValue = 20;//绝缘电阻下限20MΩ
                    data.InsulationResistanceValue = acalTestData.InsulationResistanceValue;
                }

                // The fluctuation value and the seven shift values are copied only when stability
                // is tested; otherwise they keep the DTO defaults.
                if (data.TestItemOfStability != TestItemState.NotTesting)
                {
                    data.IndicationFluValue = acalTestData.IndicationFluValue;
                    data.FirstShiftValue = acalTestData.FirstShiftValue;
                    data.SecondShiftValue = acalTestData.SecondShiftValue;
                    data.ThirdShiftValue = acalTestData.ThirdShiftValue;
                    data.FourthShiftValue = acalTestData.FourthShiftValue;
                    data.FifthShiftValue = acalTestData.FifthShiftValue;
                    data.SixthShiftValue = acalTestData.SixthShiftValue;
                    data.SeventhShiftValue = acalTestData.SeventhShiftValue;
                }

                // Entries are added in as-found then as-left order; a skipped null slot leaves the
                // list one entry shorter.
                report.TestDataList.Add(data);
            }

            // Calculate runs once, after all entries are added, so it sees the complete list.
            report.Calculate();
        }

        /// <summary>
        /// Rebuilds domain test data from report.TestDataList and stores each result in
        /// acalRecord's AsLeftData or AsFoundData; if two entries share the same IsAsLeftData
        /// value, the later one replaces the earlier.
        /// </summary>
        public override void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {
            var uutConverter = UUTDtoConverter.CreateConverter(400010, true);
            // uutInfo is shared by every rebuilt item and must be a PressureGaugeInfo, because the
            // calibration points below read Range.Unit through an as-cast to that type.
            var uutInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);

            // The foreach casts every entry to DigitalTempIndicatorTestData and throws
            // InvalidCastException on any other type.
            foreach (DigitalTempIndicatorTestData data in report.TestDataList)
            {
                var profile = uutConverter.ConvertProfile(data.Profile);
                var acalTestData = new Pro_DigitalIndicator_TestData(uutInfo, profile, new AccuracyGradesSetting());
                {
                    // IsAsLeftData picks both the record slot and DataType, reversing the mapping
                    // used when the report was built.
                    if (data.IsAsLeftData)
                    {
                        acalRecord.AsLeftData = acalTestData;
                        acalTestData.DataType = TestDataType.AsLeft;
                    }
                    else
                    {
                        acalRecord.AsFoundData = acalTestData;
                        acalTestData.DataType = TestDataType.AsFound;
                    }
                }
                acalTestData.ID = data.ID;
                acalTestData.ReferenceDecimalDigits = data.RefDecimals;
                acalTestData.UUTDecimalDigits = data.UUTDecimals;

                #region 项目判定
                acalTestData.TestItemOfAppearanceCheck = TestItemStateConvert(data.TestItemOfAppearanceCheck);
                acalTestData.TestItemOfReadingError = TestItemStateConvert(data.TestItemOfReadingError);
                acalTestData.TestItemOfHysteresisError = TestItemStateConvert(data.TestItemOfHysteresisError);
                acalTestData.TestItemOfInsulationResistance = TestItemStateConvert(data.TestItemOfInsulationResistance);
                acalTestData.TestItemOfInsulationStrength = TestItemStateConvert(data.TestItemOfInsulationStrength);
                acalTestData.TestItemOfStability = TestItemStateConvert(data.TestItemOfStability);
                acalTestData.TestItemOfKeepWorking = TestItemStateConvert(data.TestItemOfKeepWorking);
                acalTestData.TestItemOfSetPoint = TestItemStateConvert(data.TestItemOfSetPoint);
                acalTestData.TestItemOfSwitch = TestItemStateConvert(data.TestItemOfSwitch);
                #endregion

                #region 示值误差数据
                // Any existing domain source data is replaced by a new collection rather than
                // merged.
                acalTestData.SourceProcessData = new System.Collections.ObjectModel.ObservableCollection<Pro_SetPointData_Base>();
                // Domain set point i is paired with profile.Points[i], so the converted profile
                // must hold at least as many points as SourceDataResult, or the indexing fails.
                for (int i = 0; i < data.SourceDataResult.Count; i++)
                {
                    var setPointResult = data.SourceDataResult[i];

                    var setPointData = new Pro_DigitalIndicator_SetPointData(acalTestData, profile.Points[i]);
                    setPointData.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<Pro_SingleCyclePointData_Base>();
                    // The cycle count comes from each DTO entry's ProcessData count, not from the
                    // profile's Cycles, so set points can come back with differing cycle counts.
                    for (int j = 0; j < setPointResult.ProcessData.Count; j++)
                    {
                        var singleCycleResult = setPointResult.ProcessData[j];
                        var singleCycleData = new Pro_DigitalIndicator_SingleCyclePointData(acalTestData);
                        // CycleIndex here is the 0-based position j, whereas the DTO numbered
                        // cycles from 1.
                        singleCycleData.CycleIndex = j;

                        singleCycleData.AscRefValue = singleCycleResult.AscRefValue.ToDoubleOrNaN();
                        singleCycleData.DescRefValue = singleCycleResult.DescRefValue.ToDoubleOrNaN();

                        singleCycleData.AscRefEMFValue = singleCycleResult.AscRefEMFValue.ToDoubleOrNaN();
                        singleCycleData.DescRefEMFValue = singleCycleResult.DescRefEMFValue.ToDoubleOrNaN();
                        singleCycleData.AscUUTValue = singleCycleResult.AscUUTValue.ToDoubleOrNaN();
                        singleCycleData.DescUUTValue = singleCycleResult.DescUUTValue.ToDoubleOrNaN();

                        setPointData.SetPointDataList.Add(singleCycleData);
                    }

                    // SetPoint must be assigned before CalibrationPoint is built, because
                    // CalibrationPointInfo takes setPointData.SetPoint; swapping the steps would
                    // pass the value left by the constructor.
                    setPointData.SetPoint = setPointResult.SetPoint.ToDoubleOrNaN();
                    setPointData.UUTRefValue = setPointResult.UUTRefValue.ToDoubleOrNaN();
                    setPointData.UUTRefElectricValue = setPointResult.UUTRefElectricValue.ToDoubleOrNaN();
                    setPointData.UUTRefMEFValue = setPointResult.UUTRefMEFValue.ToDoubleOrNaN();
                    setPointData.CalibrationPoint = new CalibrationPointInfo(setPointData.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());
                    acalTestData.SourceProcessData.Add(setPointData);
                }
                #endregion

                // As in the other direction, switch data is rebuilt only when the set-point item
                // is tested, and SwitchDataResult must then be non-null.
                if (data.TestItemOfSetPoint != TestItemState.NotTesting)
                {
                    #region  开关机误差数据
                    acalTestData.SwitchProcessData = new System.Collections.ObjectModel.ObservableCollection<ProSwitch_DigitalIndicator_SetPointData>();
                    for (int i = 0; i < data.SwitchDataResult.Count; i++)
                    {
                        var setPointResult = data.SwitchDataResult[i];

                        // Unlike source set points, switch set points are created without the test
                        // data or a profile point, so their count is not checked against the
                        // profile's points.
                        var setPointData = new ProSwitch_DigitalIndicator_SetPointData();
                        setPointData.SetPointDataList = new System.Collections.ObjectModel.ObservableCollection<ProSwitch_SingleCyclePointData_Base>();
                        for (int j = 0; j < setPointResult.ProcessData.Count; j++)
                        {
                            var singleCycleResult = setPointResult.ProcessData[j];
                            var singleCycleData = new ProSwitch_DigitalIndicator_SingleCyclePointData(acalTestData);
                            // Switch cycles also take the 0-based position as CycleIndex.
                            singleCycleData.CycleIndex = j;

                            singleCycleData.AscRefValue = singleCycleResult.AscRefValue.ToDoubleOrNaN();
                            singleCycleData.DescRefValue = singleCycleResult.DescRefValue.ToDoubleOrNaN();

                            singleCycleData.AscCJCValue = singleCycleResult.AscCJCValue.ToDoubleOrNaN();
                            singleCycleData.DescCJCValue = singleCycleResult.DescCJCValue.ToDoubleOrNaN();

                            singleCycleData.AscRefEMFValue = singleCycleResult.AscRefEMFValue.ToDoubleOrNaN();
                            singleCycleData.DescRefEMFValue = singleCycleResult.DescRefEMFValue.ToDoubleOrNaN();
                            singleCycleData.AscUUTValue = singleCycleResult.AscUUTValue.ToDoubleOrNaN();
                            singleCycleData.DescUUTValue = singleCycleResult.DescUUTValue.ToDoubleOrNaN();

                            setPointData.SetPointDataList.Add(singleCycleData);
                        }

                        // Again SetPoint is set first, since the CalibrationPointInfo on the next
                        // line reads it.
                        setPointData.SetPoint = setPointResult.SetPoint.ToDoubleOrNaN();
                        setPointData.CalibrationPoint = new CalibrationPointInfo(setPointData.SetPoint, (uutInfo as PressureGaugeInfo).Range.Unit.ToString());

                        setPointData.UUTRefValue = setPointResult.UUTRefValue.ToDoubleOrNaN();
                        setPointData.UUTRefElectricValue = setPointResult.UUTRefElectricValue.ToDoubleOrNaN();
                        setPointData.UUTRefMEFValue = setPointResult.UUTRefMEFValue.ToDoubleOrNaN();
                        acalTestData.SwitchProcessData.Add(setPointData);
                    }
                    #endregion
                }


                // Only the measured resistance comes back; the limit exists only as the constant
                // set in the other direction.
                if (data.TestItemOfInsulationResistance != TestItemState.NotTesting)
                {
                    acalTestData.InsulationResistanceValue = data.InsulationResistanceValue.ToDoubleOrNaN();
                }

                // Calculate runs once per item, after all its fields and collections are filled,
                // so derived results reflect the copied readings.
                acalTestData.Calculate();
            }
        }
        #endregion
    }
}
