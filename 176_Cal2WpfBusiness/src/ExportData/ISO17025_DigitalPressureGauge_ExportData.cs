/*
 * Turns a digital pressure gauge calibration record into spreadsheet cell values, each an
 * NPOIValue holding sheet name, row, column and value, for a certificate template. The overridden
 * hooks read the inherited CalRecord, TestData and InfoSheetName and each return its own list of
 * cells. Gauge identity and range go to the info sheet, and summary errors and atmospheric-point
 * results go to fixed cells of a test sheet. Per-reading rows are spread into one row block per
 * cycle, and per-point final results follow from their own starting row. The cover result list is
 * the base list extended with the two percentage errors.
 */
using System;
using System.Collections.Generic;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.UUTInfo;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Every hook casts its input to the digital pressure gauge types and adds nothing from that
    /// part when the cast fails, so a record of another kind yields empty or base-only lists rather
    /// than an exception.
    /// </summary>
    public class ISO17025_DigitalPressureGauge_ExportData : PressureExportDataBase, ITelveria
    {
        /// <summary>
        /// Row of the first reading in the first cycle's block of the test sheet.
        /// </summary>
        private const int FIRSTLINE = 59;
        /// <summary>
        /// Row distance between the starts of two consecutive cycle blocks, so one cycle holds at
        /// most 35 readings before reaching the next block.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;
        /// <summary>
        /// Row where the per-calibration-point final result table begins.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 24;

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var list = new List<NPOIValue>();
            // When UUTInfo is not a PressureGaugeInfo, only the cycle count below is written.
            var uutInfo = CalRecord.UUTInfo as PressureGaugeInfo;
            if (uutInfo != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 3, uutInfo.SensorType));
                list.Add(new NPOIValue(InfoSheetName, 5, 3, uutInfo.Range));
                // The lower range bound goes to row 7 and the upper bound to row 9, next to the
                // whole range in row 5 and its unit in row 11.
                list.Add(new NPOIValue(InfoSheetName, 7, 3, uutInfo.Range.Down.P));
                list.Add(new NPOIValue(InfoSheetName, 9, 3, uutInfo.Range.Up.P));
                list.Add(new NPOIValue(InfoSheetName, 11, 3, uutInfo.Range.Unit));
                list.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                list.Add(new NPOIValue(InfoSheetName, 25, 3, uutInfo.Resolution));
                list.Add(new NPOIValue(InfoSheetName, 3, 17, uutInfo.UserField));
            }

            // This check does not depend on the gauge info cast, so the cycle count reaches the
            // info sheet whenever a profile exists.
            if (this.TestData != null && this.TestData.Profile != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 67, 3, this.TestData.Profile.Cycles));
            }
            return list;
        }

        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Contributes no cells to the calibration result section for this gauge type.
            return new List<NPOIValue>();
        }

        protected override List<NPOIValue> GetData_TestItemInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            ISO17025_DigitalPressureGauge_TestData iSO17025_DigitalPressureGauge_pressure_TestData = testDataBase as ISO17025_DigitalPressureGauge_TestData;
            if (iSO17025_DigitalPressureGauge_pressure_TestData != null)
            {
                // Absolute errors sit in row 2 and their percentage forms in row 4, with reading
                // error in column 1 and hysteresis error in column 3.
                list.Add(new NPOIValue(sheetName, 2, 1, iSO17025_DigitalPressureGauge_pressure_TestData.MaxReadingErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 1, iSO17025_DigitalPressureGauge_pressure_TestData.MaxReadingErrorPercentStr));

                list.Add(new NPOIValue(sheetName, 2, 3, iSO17025_DigitalPressureGauge_pressure_TestData.MaxHysteresisErrorStr));
                list.Add(new NPOIValue(sheetName, 4, 3, iSO17025_DigitalPressureGauge_pressure_TestData.MaxHysteresisErrorPercentStr));

                list.Add(new NPOIValue(sheetName, 2, 5, iSO17025_DigitalPressureGauge_pressure_TestData.TestResult));

                if (iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo != null)
                {
                    // Range text, unit and bounds are written only for a non-empty range, while
                    // resolution and tolerance below are still written whenever AtmInfo exists.
                    if (iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange != null
                        && !iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange.IsEmpty())
                    {
                        list.Add(new NPOIValue(sheetName, 2, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange.ToString()));
                        list.Add(new NPOIValue(sheetName, 3, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange.Unit.Name));
                        list.Add(new NPOIValue(sheetName, 4, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange.Up.P));
                        list.Add(new NPOIValue(sheetName, 5, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.PressureRange.Down.P));
                    }
                    list.Add(new NPOIValue(sheetName, 6, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.Resolution));
                    list.Add(new NPOIValue(sheetName, 8, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.Tolerance));
                    list.Add(new NPOIValue(sheetName, 9, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmInfo.ToleranceStr));
                }
                // The atmospheric reference, gauge reading and error cells are written even when
                // AtmInfo is null.
                list.Add(new NPOIValue(sheetName, 10, 7, iSO17025_DigitalPressureGauge_pressure_TestData.RefAtmValueString));
                list.Add(new NPOIValue(sheetName, 12, 7, iSO17025_DigitalPressureGauge_pressure_TestData.UUTAtmValueString));
                list.Add(new NPOIValue(sheetName, 14, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmReadingError));
                list.Add(new NPOIValue(sheetName, 15, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmReadingErrorString));
                list.Add(new NPOIValue(sheetName, 16, 7, iSO17025_DigitalPressureGauge_pressure_TestData.AtmReadingErrorPercentStr));
                // The pass flag is written as a localized pass or fail text looked up by resource
                // key, not as a boolean.
                list.Add(new NPOIValue(sheetName, 18, 7, iSO17025_DigitalPressureGauge_pressure_TestData.IsAtmSinglePointPass ? LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_PASS") : LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_UNPASS")));
            }
            return list;
        }

        protected override List<NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            var list = new List<NPOIValue>();
            ISO17025_DigitalPressureGauge_TestData iSO17025_DigitalPressureGauge_pressure_TestData = testDataBase as ISO17025_DigitalPressureGauge_TestData;
            if (iSO17025_DigitalPressureGauge_pressure_TestData != null)
            {
                // Profile must be non-null with a nonzero Cycles for the row formula below,
                // otherwise building the row throws.
                if (iSO17025_DigitalPressureGauge_pressure_TestData.PressureData != null && iSO17025_DigitalPressureGauge_pressure_TestData.PressureData.Count > 0)
                {
                    // 设置点插入
                    for (int j = 0; j < iSO17025_DigitalPressureGauge_pressure_TestData.PressureData.Count; j++)
                    {
                        RoundTripDigitalPressureGaugeSetPointData pressureData = iSO17025_DigitalPressureGauge_pressure_TestData.PressureData[j];
                        if (pressureData == null)
                        {
                            // A null entry still advances j, so its row is left blank and later
                            // readings keep their positions.
                            continue;
                        }
                        // Entry j is treated as reading j / Cycles of cycle j % Cycles, so
                        // consecutive entries alternate between cycle blocks. Both operators bind
                        // tighter than the additions, giving row = setpoint index + cycle index ×
                        // 35 + 59. With Cycles = 2, j = 0 → 59, j = 1 → 0 + 35 + 59 = 94, j = 2 →
                        // 1 + 0 + 59 = 60, j = 3 → 95.
                        var num = j / iSO17025_DigitalPressureGauge_pressure_TestData.Profile.Cycles + j % iSO17025_DigitalPressureGauge_pressure_TestData.Profile.Cycles * INTERVALSROWNUMBER + FIRSTLINE;
                        list.Add(new NPOIValue(sheetName, num, 1, pressureData.SequenceNumber));
                        // Column 2 holds the bound set point, columns 3 to 6 the ascending and
                        // descending reference and gauge readings, and columns 7 to 15 the
                        // tolerances, errors and TAR.
                        list.Add(new NPOIValue(sheetName, num, 2, pressureData.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, num, 3, pressureData.AscRefValueString));
                        list.Add(new NPOIValue(sheetName, num, 4, pressureData.DescRefValueString));
                        list.Add(new NPOIValue(sheetName, num, 5, pressureData.AscUUTValueString));
                        list.Add(new NPOIValue(sheetName, num, 6, pressureData.DescUUTValueString));
                        list.Add(new NPOIValue(sheetName, num, 7, pressureData.ToleranceOfReadingString));
                        list.Add(new NPOIValue(sheetName, num, 8, pressureData.AscReadingErrorString));
                        list.Add(new NPOIValue(sheetName, num, 9, pressureData.DescReadingErrorString));
                        list.Add(new NPOIValue(sheetName, num, 10, pressureData.ReadingErrorString));
                        list.Add(new NPOIValue(sheetName, num, 11, pressureData.ReadingErrorPercentString));
                        list.Add(new NPOIValue(sheetName, num, 12, pressureData.ToleranceOfHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, num, 13, pressureData.HysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, num, 14, pressureData.HysteresisErrorPercentString));
                        list.Add(new NPOIValue(sheetName, num, 15, pressureData.TARString));
                        // Column 16 is skipped, and column 17 holds the point's calibration state.
                        list.Add(new NPOIValue(sheetName, num, 17, pressureData.CalibrationState));
                    }
                }

                if (iSO17025_DigitalPressureGauge_pressure_TestData.PressureDataFinalResult != null && iSO17025_DigitalPressureGauge_pressure_TestData.PressureDataFinalResult.Count > 0)
                {
                    // Unlike the reading loop, this row counter advances only for non-null items,
                    // so skipped items leave no gap. Three items with the second null fill rows 24
                    // and 25.
                    int rowIndex1 = FINALRESULTROWNUMBER;
                    foreach (var item in iSO17025_DigitalPressureGauge_pressure_TestData.PressureDataFinalResult)
                    {
                        if (item == null)
                        {
                            continue;
                        }
                        list.Add(new NPOIValue(sheetName, rowIndex1, 1, item.CalibrationPoint.SequenceNumber));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 2, item.CalibrationPoint.BindingSetPoint));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 3, item.AscAverageValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 4, item.DescAverageValueString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 5, item.AverageValueOfAscDescAverageString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 6, item.MaxDifferenceString));
                        // Columns 7, 8, 10, 12 and 14 are not written, so the maximum-error values
                        // land in alternating columns to match the template layout.
                        list.Add(new NPOIValue(sheetName, rowIndex1, 9, item.MaxReadingErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 11, item.MaxReadingErrorPercentString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 13, item.MaxHysteresisErrorString));
                        list.Add(new NPOIValue(sheetName, rowIndex1, 15, item.MaxHysteresisErrorPercentString));

                        // The uncertainty cells are filled only when an uncertainty value exists,
                        // and otherwise columns 18 to 21 stay empty for that point.
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            // The expanded uncertainty divided by the coverage factor gives the
                            // standard uncertainty, for example 0.02 / 2 = 0.01, written before K
                            // and the expanded value itself.
                            list.Add(new NPOIValue(sheetName, rowIndex1, 18, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowIndex1, 19, item.Uncertainty.K));
                            list.Add(new NPOIValue(sheetName, rowIndex1, 20, item.Uncertainty.Uncertainty.Value));
                            list.Add(new NPOIValue(sheetName, rowIndex1, 21, item.Uncertainty.EUncertaintyString));
                        }

                        rowIndex1++;
                    }
                }
            }

            return list;
        }

        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Starts from the base class's cover cells and appends to that same list.
            var list = base.GetCoverResultInfo(isAsLeft);
            // The isAsLeft flag chooses which test data set supplies the cover values, and the
            // same flag is passed on to each cover entry.
            ISO17025_DigitalPressureGauge_TestData iSO17025_DigitalPressureGauge_pressure_TestData = GetTestData(isAsLeft) as ISO17025_DigitalPressureGauge_TestData;
            if (iSO17025_DigitalPressureGauge_pressure_TestData != null)
            {
                // Only the percentage forms of the maximum reading error and hysteresis error go
                // onto the cover, mapped to the indicator error and hysteresis error items.
                list.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, iSO17025_DigitalPressureGauge_pressure_TestData.MaxReadingErrorPercentStr, isAsLeft, null));
                list.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, iSO17025_DigitalPressureGauge_pressure_TestData.MaxHysteresisErrorPercentStr, isAsLeft, null));
            }
            return list;
        }
    }
}
