/*
 * Turns a calibration record for a pressure-filled thermometer, with indicator readings, switch
 * points, appearance and insulation checks, into a flat list of cell values for a spreadsheet
 * certificate template. Each override usually starts from the base class's list and appends
 * NPOIValue entries, each addressed by sheet name, row and column, so the template's fixed layout
 * is encoded entirely in the row and column arithmetic below. Info-sheet methods write summary
 * cells, while the data-sheet method lays out one block per set point and per round trip at fixed
 * strides. The protected helper appends the cells for one ascending or descending reading set into
 * the caller's list. Every loop over set points stops at the first entry that is not of the
 * expected derived type.
 */
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// The specialisation over TemperatureExportDataBase is only in which cells are added; the base
    /// class decides when each Get method runs and what it does with the returned list.
    /// </summary>
    public class JJF1909_2021_ExportData : TemperatureExportDataBase
    {
        /// <summary>
        /// Extends the base device-index cells with three fields that exist only on the
        /// pressure-filled thermometer device info type.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = base.GetInfo_UUTInfo_UUTIndexInfo();
            // A record whose device info is of another type leaves the base list untouched,
            // because the cast yields null and the block is skipped.
            var uInfo = CalRecord.UUTInfo as DomainModel.Calibration.UUTInfo.PressureFilledThermometerInfo;
            if (uInfo != null)
            {
                // Type, accuracy and resolution go into column 3 on rows 13, 15 and 17 of the info
                // sheet; resolution is converted to text with its default ToString.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 13, 3, uInfo.SubUUTType));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 15, 3, uInfo.Accuracy));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 17, 3, uInfo.Resolution.ToString()));
            }
            return list;
        }

        /// <summary>
        /// Builds the configuration cells from an empty list rather than from the base result, so
        /// the base class contributes no cells to this section.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<SpreadSheet.CertificateTemplate.NPOIValue> list = new List<SpreadSheet.CertificateTemplate.NPOIValue>();
            // The record's test data is used here as the JJF1909_2021 type, and all of its
            // indicator and switch items are read from that cast result.
            var m_Data = TestData as DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData;
            // Column 15 holds the configuration summary: unit on row 3, then cycles, point
            // division method, groups, down-trip groups and indicator point count on rows 7 to 15
            // in steps of two.
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 3, 15, m_Data.SetPointUnitString));
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 7, 15, m_Data.TestItemOfIndicator.CalibrationItemProfile.Cycles));
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 9, 15, (m_Data.Profile as TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 11, 15, m_Data.TestItemOfIndicator.CalibrationItemProfile.Groups));
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 13, 15, m_Data.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 15, 15, m_Data.TestItemOfIndicator.SetPointDatas.Count));
            // Switch cycle and point counts are written only when the switch item was calibrated;
            // otherwise rows 25 and 27 get 0 so the template does not show stale profile values.
            if (m_Data.TestItemOfSwitch.TestItemStatus != CalibrationRecordTestItemStatus.NotCalibration)
            {
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 25, 15, m_Data.TestItemOfSwitch.CalibrationItemProfile.Cycles));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 27, 15, m_Data.TestItemOfSwitch.SetPointDatas.Count));
            }
            else
            {
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 25, 15, 0));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, 27, 15, 0));
            }
            return list;
        }

        /// <summary>
        /// Appends, to the base result cells, one row per test item showing its setting text and
        /// note, followed by the overall error and tolerance strings.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var list = base.GetInfo_CalibrationResultInfo();
            var m_Data = TestData as DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData;
            if (m_Data != null)
            {
                // Rows are offsets from startRow so the two groups share one column pair: settings
                // in column 39 and notes in column 40, on rows 5 to 11 for appearance, reading
                // error, hysteresis, data difference, set point error, differential gap and
                // insulation.
                int startRow = 3, startColumn = 39;
                // GetCalItemSettingTxt receives the whole test item here, so the text it returns
                // depends on that item rather than on a plain status.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 2, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfAppearanceCheck)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 3, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfIndicator.TestItemOfReadingError)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 4, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfIndicator.TestItemOfHysteresisError)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 5, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfIndicator.TestItemOfDataDifference)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 6, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfSwitch.TestItemOfSetPointError)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 7, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfSwitch.TestItemOfDifferentialGap)));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 8, startColumn, GetCalItemSettingTxt(m_Data.TestItemOfInsulationResistance)));

                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 2, startColumn + 1, m_Data.TestItemOfAppearanceCheck.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 3, startColumn + 1, m_Data.TestItemOfIndicator.TestItemOfReadingError.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 4, startColumn + 1, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 5, startColumn + 1, m_Data.TestItemOfIndicator.TestItemOfDataDifference.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 6, startColumn + 1, m_Data.TestItemOfSwitch.TestItemOfSetPointError.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 7, startColumn + 1, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Note));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 8, startColumn + 1, m_Data.TestItemOfInsulationResistance.Note));

                // Moving startRow to 23 puts the second group on rows 25 to 37 of column 39, so
                // its first cell lands 20 rows below the first settings cell.
                startRow = 23;
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 2, startColumn, m_Data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 3, startColumn, m_Data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 4, startColumn, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 5, startColumn, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 6, startColumn, m_Data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 7, startColumn, m_Data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 8, startColumn, m_Data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 9, startColumn, m_Data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 10, startColumn, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                // The differential gap has separate lower and upper limits, so it takes three rows
                // (lower, upper, binding string) where other items take two (error, tolerance).
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 11, startColumn, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 12, startColumn, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 13, startColumn, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.BindingString));
                // A NaN insulation value becomes an empty cell instead of the text NaN; any other
                // value is written with its default ToString.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + 14, startColumn, double.IsNaN(m_Data.TestItemOfInsulationResistance.Value) ? "" : m_Data.TestItemOfInsulationResistance.Value.ToString()));
            }
            return list;
        }

        /// <summary>
        /// Writes one row per set point into a results table on the info sheet: indicator points in
        /// columns 43 to 45 and switch points in columns 46 to 48, both starting at row 3.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetInfo_CalibrationResultData()
        {
            var list = base.GetInfo_CalibrationResultData();
            var m_Data = TestData as DomainModel.Calibration.TestData.Temperatures.JJF1909_2021_TestData;
            // Without JJF1909_2021 test data only the base cells are returned.
            if (m_Data == null) return list;
            int startRow = 3, startColumn = 43;
            for (int i = 0; i < m_Data.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // Point i goes to row 3 + i, so the fifth point (i = 4) lands on row 7.
                var spPressure = m_Data.TestItemOfIndicator.SetPointDatas[i] as PressureFilledThermometerSetPointDataFinalResult;
                if (spPressure == null)
                {
                    // Stopping at the first point of another type means later points are not
                    // written even if they are of the right type.
                    break;
                }
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn, spPressure.CalibrationPoint.BindingSetPoint));
                // Only the first round trip is used here; its ascending delta goes to column 44
                // and its descending delta to column 45.
                var setPointdata = spPressure.RoundTripSetPointData.FirstOrDefault()?.AscSetPointData as ThermometerSetPointDataBase;
                var setPointdata1 = spPressure.RoundTripSetPointData.FirstOrDefault()?.DescSetPointData as ThermometerSetPointDataBase;
                // A missing round trip or a reading of another type leaves that cell unwritten
                // rather than failing, because the null-conditional and the as cast both yield
                // null.
                if (setPointdata != null)
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn + 1, setPointdata.Delta_tString));
                if (setPointdata1 != null)
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn + 2, setPointdata1.Delta_tString));
            }
            // Switch points reuse startRow, so indicator and switch tables begin on the same row
            // in adjacent column groups.
            startColumn = 46;
            for (int i = 0; i < m_Data.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var sp = m_Data.TestItemOfSwitch.SetPointDatas[i] as PressureFilledThermometerSwitchSetPointData;
                if (sp == null)
                {
                    break;
                }
                // Each switch row holds the set point, the set point error and the differential
                // gap in columns 46, 47 and 48.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn, sp.CalibrationPoint.BindingSetPoint));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn + 1, sp.SetPointErrorString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(InfoSheetName, startRow + i, startColumn + 2, sp.DifferentialGapString));
            }

            return list;
        }

        /// <summary>
        /// Fills the per-record summary on a data sheet: values and tolerances in column 2 and item
        /// statuses in column 6.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestItemInfo(testDataBase, sheetName);
            var m_Data = testDataBase as JJF1909_2021_TestData;
            if (m_Data != null)
            {
                // Column 2 rows 2 to 14 follow the order reading error, hysteresis, data
                // difference, set point error and differential gap, each as error then tolerance,
                // with the gap adding a lower and an upper limit.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 2, 2, m_Data.TestItemOfIndicator.TestItemOfReadingError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 3, 2, m_Data.TestItemOfIndicator.TestItemOfReadingError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 4, 2, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 5, 2, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 6, 2, m_Data.TestItemOfIndicator.TestItemOfDataDifference.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 7, 2, m_Data.TestItemOfIndicator.TestItemOfDataDifference.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 8, 2, m_Data.TestItemOfSwitch.TestItemOfSetPointError.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 9, 2, m_Data.TestItemOfSwitch.TestItemOfSetPointError.Tolerance.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 10, 2, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.ErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 11, 2, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.LowerString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 12, 2, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.Tolerance.UpperString));
                // Row 13 takes the switch item's maximum dead band deviation as returned by
                // GetMaxDeadBandDeviation, not a per-point value.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 13, 2, m_Data.TestItemOfSwitch.GetMaxDeadBandDeviation()));
                // The NaN check matches the info sheet, so a missing insulation value leaves row
                // 14 empty.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 14, 2, double.IsNaN(m_Data.TestItemOfInsulationResistance.Value) ? "" : m_Data.TestItemOfInsulationResistance.Value.ToString()));

                // Status rows start with the appearance check on row 2, so column 6 rows do not
                // line up item for item with the value rows in column 2.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 2, 6, m_Data.TestItemOfAppearanceCheck.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 3, 6, m_Data.TestItemOfIndicator.TestItemOfReadingError.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 4, 6, m_Data.TestItemOfIndicator.TestItemOfHysteresisError.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 5, 6, m_Data.TestItemOfIndicator.TestItemOfDataDifference.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 6, 6, m_Data.TestItemOfSwitch.TestItemOfSetPointError.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 7, 6, m_Data.TestItemOfSwitch.TestItemOfDifferentialGap.TestItemStatus));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 8, 6, m_Data.TestItemOfInsulationResistance.TestItemStatus));
            }
            return list;

        }


        /// <summary>
        /// Lays out the full measurement detail on a data sheet: a summary strip per indicator
        /// point, a block per round trip with ascending and descending readings, the largest
        /// indicator uncertainty, then a block per switch point.
        /// </summary>
        protected override List<SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);
            var m_Data = testDataBase as JJF1909_2021_TestData;
            if (m_Data == null) return list;
            // Holds the index of the indicator point with the largest expanded uncertainty; -1
            // means no point with an uncertainty has been seen yet.
            int MaxUncertaintyIndex = -1;
            for (int i = 0; i < m_Data.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                var spPressure = m_Data.TestItemOfIndicator.SetPointDatas[i] as PressureFilledThermometerSetPointDataFinalResult;
                if (spPressure == null)
                {
                    break;
                }
                // Each indicator point takes an 8-column band starting at column 5, so point 2
                // starts at column 21 and its unit cells sit in column 22.
                int startRow = 151;
                int startColumn = 5 + 8 * i;

                // The unit header is written once, from the first point, on row 146 column 7.
                if (i == 0) list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow - 5, 7, spPressure.TemperatureSetPoint.Unit));

                // The set point goes three rows above the summary strip, on row 148, and the strip
                // itself runs from row 151 down to row 161.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow - 3, startColumn, spPressure.CalibrationPoint.BindingSetPoint));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, spPressure.AverageString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn, spPressure.ToleranceOfDifference.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn, spPressure.DifferenceString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn, spPressure.ToleranceOfMaxReadingError.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn, spPressure.MaxReadingErrorStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 5, startColumn, spPressure.ToleranceOfHysteresisError.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn, spPressure.HysteresisErrorStr));
                // A missing pass flag counts as UnPass, so only an explicit true gives Pass in the
                // conclusion cell on row 161.
                var Conclusion = spPressure.Passed != null && spPressure.Passed.Value ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn, GetCalItemSettingTxt(Conclusion, "Conclusion")));
                // The uncertainty rows 158 to 160 are left blank for points without an
                // uncertainty, and such points are never chosen as the largest.
                if (spPressure.Uncertainty != null)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn, spPressure.UncertaintyString));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn + 1, spPressure.Uncertainty.Uncertainty.Unit));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn, spPressure.Uncertainty.K));
                    // Row 160 gets a combined label built as "U=" + value + unit + " , k=" +
                    // factor, for example U=0.2°C , k=2.
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn, "U=" + spPressure.UncertaintyString + spPressure.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + spPressure.Uncertainty.K.ToString()));
                    if (MaxUncertaintyIndex == -1)
                    {
                        MaxUncertaintyIndex = i;
                    }
                    else
                    {
                        // Strict less-than keeps the earlier point on ties: uncertainties 0.3,
                        // 0.5, 0.5 leave the index at 1. Values are compared as numbers without
                        // looking at their units.
                        if (m_Data.TestItemOfIndicator.SetPointDatas[MaxUncertaintyIndex].Uncertainty.Uncertainty.Value < (spPressure).Uncertainty.Uncertainty.Value)
                        {
                            MaxUncertaintyIndex = i;
                        }
                    }
                }
                // The neighbouring column receives the unit for each summary row; rows 152 and 153
                // use the difference unit string rather than the temperature unit.
                startColumn = startColumn + 1;

                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, spPressure.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn, spPressure.MaxDifferenceUnitStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn, spPressure.MaxDifferenceUnitStr));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn, spPressure.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn, spPressure.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 5, startColumn, spPressure.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn, spPressure.TemperatureSetPoint.Unit));


                // Round trips stack vertically inside the point's column band: round trip 0 starts
                // at row 182, round trip 1 at 263, and so on in steps of 81 rows.
                for (int RTIndex = 0; RTIndex < spPressure.RoundTripSetPointData.Count; RTIndex++)
                {
                    var oneRT = spPressure.RoundTripSetPointData[RTIndex] as PressureFilledThermometerRoundTripSetPointData;
                    if (oneRT == null)
                    {
                        break;
                    }

                    int RTStartRow = 182 + 81 * RTIndex;
                    int RTStartColumn = 5 + 8 * i;

                    // As with the summary strip, the unit header for each round-trip block comes
                    // only from the first point, eight rows above the block, in column 7.
                    if (i == 0) list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, RTStartRow - 8, 7, oneRT.TemperatureSetPoint.Unit));

                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, RTStartRow - 6, RTStartColumn, oneRT.CalibrationPoint.BindingSetPoint));


                    // The ascending readings fill the band's first columns and the descending
                    // readings start four columns to the right, so the two sets sit side by side
                    // on the same rows.
                    GetData_TestDataSinglePointInfo(list, oneRT.AscSetPointData, sheetName, RTStartRow, RTStartColumn);

                    GetData_TestDataSinglePointInfo(list, oneRT.DescSetPointData, sheetName, RTStartRow, RTStartColumn + 4);
                    // After the 47-row step, the row offsets 12, 14 and 15 fall in the reference
                    // block the helper has just written, on rows it leaves empty; for round trip 0
                    // that gives rows 241, 243 and 244.
                    RTStartRow += 47;
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 12 + RTStartRow, RTStartColumn, oneRT.MaxReadingErrorStr));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 12 + RTStartRow, RTStartColumn + 2, oneRT.TemperatureSetPoint.Unit));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 14 + RTStartRow, RTStartColumn, oneRT.ToleranceOfHysteresisError.BindingString));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 14 + RTStartRow, RTStartColumn + 2, oneRT.TemperatureSetPoint.Unit));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 15 + RTStartRow, RTStartColumn, oneRT.HysteresisErrorStr));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 15 + RTStartRow, RTStartColumn + 2, oneRT.TemperatureSetPoint.Unit));
                }
            }
            // The largest uncertainty, its unit and its k factor go into rows 15 and 16 near the
            // top of the sheet; with no uncertainty on any point those cells stay unwritten.
            if (MaxUncertaintyIndex != -1)
            {
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 15, 2, m_Data.TestItemOfIndicator.SetPointDatas[MaxUncertaintyIndex].UncertaintyString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 15, 3, m_Data.TestItemOfIndicator.SetPointDatas[MaxUncertaintyIndex].Uncertainty.Uncertainty.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, 16, 2, m_Data.TestItemOfIndicator.SetPointDatas[MaxUncertaintyIndex].Uncertainty.K));
            }

            //开关量
            for (int i = 0; i < m_Data.TestItemOfSwitch.SetPointDatas.Count; i++)
            {
                var sp = m_Data.TestItemOfSwitch.SetPointDatas[i] as PressureFilledThermometerSwitchSetPointData;
                if (sp == null)
                {
                    break;
                }

                // Each switch point takes an 8-column band: high switching values start at column
                // 4 + 8i and low values at column 8 + 8i, so point 1 uses columns 12 and 16.
                int startRow = 40;
                int startColumn = 4 + 8 * i;

                if (i == 0)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow - 8, 6, sp.TemperatureSetPoint.Unit));
                }
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow - 6, startColumn, sp.CalibrationPoint.BindingSetPoint));

                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, sp.TemperatureSetPoint.Unit));
                // Individual readings go on rows 41 onward and the average on row 61, so readings
                // with index up to 19 sit above the average row.
                for (int j = 0; j < sp.HighSwitchingValue.Count; j++)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + j, startColumn, sp.HighSwitchingValue[j].BindingString));
                }
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn, sp.HighSwitchingValueAverageString));

                startColumn = 8 + 8 * i;
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, sp.TemperatureSetPoint.Unit));
                for (int j = 0; j < sp.LowSwitchingValue.Count; j++)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + j, startColumn, sp.LowSwitchingValue[j].BindingString));
                }
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn, sp.LowSwitchingValueAverageString));

                // The reference and result block for the switch point starts at row 63, back in
                // the high-value column of the band.
                startRow += 23;
                startColumn = 4 + 8 * i;
                // Reference device fields use null-conditional access, so a point without a
                // reference gets null values in rows 63 to 68 instead of throwing.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, sp.Reference?.DeviceName));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn, sp.Reference?.TempSensorGraduation));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn, sp.Reference?.TempGrade));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn, sp.Reference?.DeviceNo));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn, sp.Reference?.CertNo));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.DueDate));
                // From here value and unit alternate across the row: value at the band's first
                // column and unit two columns right, with the high and low set point errors
                // sharing row 70 at offsets 0, 2, 4 and 6.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn, sp.ToleranceOfSetPointError.BindingString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn, sp.HighSwitchingSetPointErrorString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn + 4, sp.LowSwitchingSetPointErrorString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn + 6, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn, sp.SetPointErrorString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn, sp.ToleranceOfDifferentialGap.LowerString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn, sp.ToleranceOfDifferentialGap.UpperString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn, sp.DifferentialGapString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 12, startColumn, sp.DifferentialAverageGapString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 12, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn, sp.DeadBandDeviationString));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn + 2, sp.TemperatureSetPoint.Unit));
                // Each uncertainty row (77 for set point error, 78 for differential gap) is
                // written only when that uncertainty exists, with value, unit, k and the combined
                // label at offsets 0, 2, 4 and 6.
                if (sp.SetPointErrorUncertainty != null)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn, sp.SetPointErrorUncertaintyString));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn + 2, sp.SetPointErrorUncertainty.Uncertainty.Unit));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn + 4, sp.SetPointErrorUncertainty.K));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 14, startColumn + 6, "U=" + sp.SetPointErrorUncertaintyString + sp.SetPointErrorUncertainty.Uncertainty.Unit.ToString() + " , k=" + sp.SetPointErrorUncertainty.K.ToString()));
                }
                if (sp.DifferentialGapUncertainty != null)
                {
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn, sp.DifferentialGapUncertaintyString));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn + 2, sp.DifferentialGapUncertainty.Uncertainty.Unit));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn + 4, sp.DifferentialGapUncertainty.K));
                    list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 15, startColumn + 6, "U=" + sp.DifferentialGapUncertaintyString + sp.DifferentialGapUncertainty.Uncertainty.Unit.ToString() + " , k=" + sp.DifferentialGapUncertainty.K.ToString()));
                }
                // Upper and lower switch set points come from the calibration point only when it
                // is a temperature switch point; otherwise the cast yields null and a null value
                // is written.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn, (sp.CalibrationPoint as DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo)?.UpperSetPoint));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn + 2, sp.TemperatureSetPoint.Unit));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn + 4, (sp.CalibrationPoint as DomainModel.Calibration.CalibrationPoint.TemperatureSwitchCalPointInfo)?.LowerSetPoint));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn + 6, sp.TemperatureSetPoint.Unit));
                // Start, finish and elapsed time share row 80 in three adjacent columns; a missing
                // value becomes null through the null-conditional ToString.
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn, sp.StartTestDate?.ToString()));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn + 1, sp.FinishTestDate?.ToString()));
                list.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn + 2, sp.TestElapsedTime?.ToString()));
            }
            return list;
        }
        /// <summary>
        /// Appends the cells for one reading set (ascending or descending) to the caller's list and
        /// returns that same list, so the return value is optional to the caller.
        /// </summary>
        protected List<SpreadSheet.CertificateTemplate.NPOIValue> GetData_TestDataSinglePointInfo(List<SpreadSheet.CertificateTemplate.NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            var sp = sPBase as PressureFilledThermometerSetPointData;
            // A reading set of another type, or a null one, adds nothing.
            if (sp == null) return data;

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, sp.TemperatureSetPoint.Unit));
            // UUT readings go on rows startRow + 1 onward with their average on startRow + 21;
            // reference readings start at startRow + 25 with their average on startRow + 45.
            for (int i = 0; i < sp.UUTData.Count; i++)
            {
                data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1 + i, startColumn, sp.UUTData[i].BindingString));
            }
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 21, startColumn, sp.UUTAverageString));

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 24, startColumn, sp.TemperatureSetPoint.Unit));
            for (int i = 0; i < sp.RefData.Count; i++)
            {
                data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 25 + i, startColumn, sp.RefData[i].BindingString));
            }
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 45, startColumn, sp.RefAverageString));

            // The reference and result block starts 47 rows below the block start; rows +12, +14
            // and +15 of it are left for the caller's round-trip cells.
            startRow = startRow + 47;

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow, startColumn, sp.Reference?.DeviceName));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn, sp.NominalRefEValueString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 1, startColumn + 2, sp.NominalRefEValueUnitString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn, sp.RefDCValueString));
            // The sensitivity unit is built as the nominal value unit over the temperature unit,
            // for example mV/°C, and is left empty when there is no nominal value text.
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sp.NominalRefEValueString) ? string.Empty : $"{sp.NominalRefEValueUnitString}/{sp.TemperatureSetPoint.Unit}"));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 3, startColumn, sp.Reference?.TempSensorGraduation));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 4, startColumn, sp.Reference?.TempGrade));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 5, startColumn, sp.Reference?.DeviceNo));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 6, startColumn, sp.Reference?.CertNo));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 7, startColumn, sp.Reference?.DueDate));

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn, sp.RealTemperatureString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 8, startColumn + 2, sp.TemperatureSetPoint.Unit));

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn, sp.RealTemperatureDeviationString));
            // Deviation and correction share row +9, in the value column and the one next to it,
            // with the unit two columns right as in the other rows.
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn + 1, sp.RealTemperatureCorrectionValueString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 9, startColumn + 2, sp.TemperatureSetPoint.Unit));

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn, sp.ToleranceValue.BindingString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 10, startColumn + 2, sp.TemperatureSetPoint.Unit));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn, sp.Delta_tString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 11, startColumn + 2, sp.TemperatureSetPoint.Unit));

            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn, sp.Corrected_tString));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 13, startColumn + 2, sp.TemperatureSetPoint.Unit));

            // The correction written depends on the reference type: a temperature gauge uses
            // RefCorrectionValue and any other reference type uses ERefCorrectionValue.
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn, sp.ReferenceType == TSetPointReferenceType.TemperatureGauge ? sp.RefCorrectionValue : sp.ERefCorrectionValue));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 16, startColumn + 2, sp.RefDataUnitString));

            // Timing cells use the same three-column layout as the switch block, so both kinds of
            // block line up in the template.
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn, sp.StartTestDate?.ToString()));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn + 1, sp.FinishTestDate?.ToString()));
            data.Add(new SpreadSheet.CertificateTemplate.NPOIValue(sheetName, startRow + 17, startColumn + 2, sp.TestElapsedTime?.ToString()));
            return data;
        }

        /// <summary>
        /// Produces the certificate's conclusion text, preferring the configured conclusion setting
        /// for the certificate result.
        /// </summary>
        protected override string GetConclusionDescription()
        {
            // The "Conclusion" setting lookup runs first; a non-empty result is returned as is and
            // the fallback below is skipped.
            var CertConclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(CertConclusion))
            {
                // The fallback uses the localized qualified or unqualified word and appends the
                // literal "#RID16#" to it unchanged.
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    var LQualified_S = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    var OtherConclusion = "#RID16#";
                    CertConclusion = $"{LQualified_S}{OtherConclusion}";
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    var LUnQualified_S = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    var OtherConclusion = "#RID16#";
                    CertConclusion = $"{LUnQualified_S}{OtherConclusion}";
                }
            }
            // Any result other than Pass or UnPass keeps whatever the lookup returned, which may
            // be null or empty.
            return CertConclusion;
        }
    }
}
