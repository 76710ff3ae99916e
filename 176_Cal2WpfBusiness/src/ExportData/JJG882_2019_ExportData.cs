/*
 * Turns a calibration record into a list of NPOIValue cells for a spreadsheet, each cell naming a
 * sheet, a row, a column and a value. The two info overrides start from the base class's list and
 * append cells to InfoSheetName. The two data overrides build new lists for whatever sheet name
 * the caller passes. Each override writes its cells only when the record or test data casts to the
 * expected transmitter types; otherwise it returns the base list or an empty one. Per-cycle
 * readings are laid out in blocks from fixed row constants, and per-point summaries follow from a
 * later fixed row.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.SpreadSheet.CertificateTemplate;
using SetPointFinalResult = Cal2.DomainModel.Calibration.SetPointData.SetPointFinalResult;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 压力变送器检定导出类
    /// </summary>
    public class JJG882_2019_ExportData : PressureExportDataBase
    {


        /// <summary>
        /// Row of the first set point in the first cycle block; later set points take the rows
        /// directly below, in profile order.
        /// </summary>
        private const int FIRSTLINE = 24;

        /// <summary>
        /// Row distance between one cycle's block of readings and the next, so each cycle index
        /// shifts its rows down by this amount.
        /// </summary>
        private const int INTERVALSROWNUMBER = 35;

        /// <summary>
        /// First row of the per-point final result table, placed after the cycle blocks; each
        /// result entry takes the next row down.
        /// </summary>
        private const int FINALRESULTROWNUMBER = 130;

        /// <summary>
        /// Adds transmitter-specific device details to column 3 of the info sheet, on odd rows 21
        /// to 39, after whatever the base class supplies.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var values = base.GetInfo_UUTInfo_UUTIndexInfo();

            // Other device info types skip the whole block, so the base list is returned
            // unchanged.
            var info = CalRecord.UUTInfo as PressureTransmitterInfo;
            if (info != null)
            {
                values.Add(new NPOIValue(InfoSheetName, 21, 3, info.TransferFunction));
                values.Add(new NPOIValue(InfoSheetName, 23, 3, info.TransmitterType));
                values.Add(new NPOIValue(InfoSheetName, 25, 3, info.OutputSignal));
                // The null-conditional reads leave these cells null when the transmitter has no
                // output signal, instead of throwing.
                values.Add(new NPOIValue(InfoSheetName, 27, 3, info.OutputSignal?.LRV));
                values.Add(new NPOIValue(InfoSheetName, 29, 3, info.OutputSignal?.URV));
                values.Add(new NPOIValue(InfoSheetName, 31, 3, info.OutputSignal?.Unit));
                values.Add(new NPOIValue(InfoSheetName, 33, 3, info.HARTProcessItem));
                values.Add(new NPOIValue(InfoSheetName, 35, 3, info.PressureTransimitterPowerSupplyType?.Display));
                values.Add(new NPOIValue(InfoSheetName, 37, 3, info.PowerSupplyValue));
                values.Add(new NPOIValue(InfoSheetName, 39, 3, info.PowerSupplyUnit));
            }

            return values;
        }

        /// <summary>
        /// Writes the overall result summary into column 20 of the info sheet, with item notes in
        /// column 21, after the base class's values.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var values = base.GetInfo_CalibrationResultInfo();

            // If the test data is not of this type, only the base values are returned.
            var rData = TestData as JJG882_2019_TestData;
            if (rData != null)
            {
                // An empty message is replaced with the text of the test item's status. The
                // assignment changes the test data object itself, so later readers of these
                // messages see the filled-in text.
                if (string.IsNullOrEmpty(rData.ReadingErrorResultMessage))
                {
                    rData.ReadingErrorResultMessage = rData.TestItemOfReadingError.ToString();
                }

                if (string.IsNullOrEmpty(rData.HysteresisErrorResultMessage))
                {
                    rData.HysteresisErrorResultMessage = rData.TestItemOfHysteresisError.ToString();
                }

                // 现象检查
                values.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(rData.TestItemOfAppearanceCheckWithCode)));

                // 密封性
                values.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(rData.TestItemOfTightnessWithCode)));

                // 绝缘电阻
                values.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(rData.TestItemOfInsulationResistanceWithCode)));
                // Row 12 holds the measured insulation resistance value under its status in row
                // 11; the other check items have only a status row.
                values.Add(new NPOIValue(InfoSheetName, 12, 20, rData.TestItemOfInsulationResistanceWithCode.Value));

                // 绝缘强度
                values.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(rData.TestItemOfInsulationStrengthWithCode)));

                //示值误差
                values.Add(new NPOIValue(InfoSheetName, 15, 20, rData.ReadingErrorResultMessage));
                values.Add(new NPOIValue(InfoSheetName, 16, 20, rData.ToleranceOfReadingStr));
                values.Add(new NPOIValue(InfoSheetName, 17, 20, rData.MaxReadingErrorStr));

                //回程误差
                values.Add(new NPOIValue(InfoSheetName, 19, 20, rData.HysteresisErrorResultMessage));
                values.Add(new NPOIValue(InfoSheetName, 20, 20, rData.ToleranceOfHysteresisErrorStr));
                values.Add(new NPOIValue(InfoSheetName, 21, 20, rData.MaxHysteresisErrorStr));

                //静压影响
                values.Add(new NPOIValue(InfoSheetName, 23, 20, GetCalItemSettingTxt(rData.TestItemOfStaticPressureWithCode)));
                values.Add(new NPOIValue(InfoSheetName, 24, 20, rData.ToleranceOfStaticPressureZeroStr));
                values.Add(new NPOIValue(InfoSheetName, 25, 20, rData.MaxStaticPressureErrorStr));

                //备注
                values.Add(new NPOIValue(InfoSheetName, 7, 21, rData.TestItemOfAppearanceCheckWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 9, 21, rData.TestItemOfTightnessWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 11, 21, rData.TestItemOfInsulationResistanceWithCode.Note));
                values.Add(new NPOIValue(InfoSheetName, 13, 21, rData.TestItemOfInsulationStrengthWithCode.Note));

                // The overall test result goes in row 28, below the static pressure rows that end
                // at 25.
                values.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(rData.TestResultWithCode)));

                // The unit comes from the device info linked to the test data, not from
                // CalRecord.UUTInfo as in the device info method.
                var info = rData.UUTInfo as PressureTransmitterInfo;
                if (info != null)
                {
                    // As in the device info method, a transmitter record without an output signal
                    // writes a null cell here.
                    values.Add(new NPOIValue(InfoSheetName, 26, 20, info.OutputSignal?.Unit));
                }
            }

            return values;
        }

        #region 获取检定项数据

        /// <summary>
        /// Builds the test item sheet for one test data object: status texts in column 1, reading
        /// and hysteresis figures in column 3, the failure reason in column 4, percent values in
        /// column 7 and raw values in column 9. Returns an empty list when the data is of another
        /// type.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(
            TestDataBase testDataBase,
            string sheetName)
        {
            var values = new List<NPOIValue>();

            var rData = testDataBase as JJG882_2019_TestData;
            if (rData != null)
            {
                //现象检查
                values.Add(new NPOIValue(sheetName, 2, 1, GetCalItemSettingTxt(rData.TestItemOfAppearanceCheckWithCode)));

                //密封性
                values.Add(new NPOIValue(sheetName, 4, 1, GetCalItemSettingTxt(rData.TestItemOfTightnessWithCode)));

                //绝缘电阻
                values.Add(new NPOIValue(sheetName, 6, 1, GetCalItemSettingTxt(rData.TestItemOfInsulationResistanceWithCode)));
                // As on the info sheet, the insulation resistance value sits in the row just below
                // its status.
                values.Add(new NPOIValue(sheetName, 7, 1, rData.TestItemOfInsulationResistanceWithCode.Value));
                //绝缘强度
                values.Add(new NPOIValue(sheetName, 9, 1, GetCalItemSettingTxt(rData.TestItemOfInsulationStrengthWithCode)));

                //静压影响
                values.Add(new NPOIValue(sheetName, 11, 1, GetCalItemSettingTxt(rData.TestItemOfStaticPressureWithCode)));

                //检定结果
                values.Add(new NPOIValue(sheetName, 17, 1, GetCalItemSettingTxt(rData.TestResultWithCode)));

                // Static pressure details are written only when a static pressure value exists,
                // the sensor type is D, and the static pressure item is not NotCalibration.
                // Otherwise rows 12 to 15 of column 1 and the static pressure cells in columns 3
                // and 7 stay untouched, while the status in row 11 is still written.
                if (rData.StaticPressureValue != null && (rData.UUTInfo as PressureTransmitterInfo).SensorType == Cal2.MetrologyBase.PressureSensorType.D && 
                    rData.TestItemOfStaticPressure != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration)
                {
                    values.Add(new NPOIValue(sheetName, 12, 1, rData.StaticPressureStr));
                    values.Add(new NPOIValue(sheetName, 14, 1, rData.MaxStaticPressureErrorStr));
                    values.Add(new NPOIValue(sheetName, 15, 1, rData.ToleranceOfStaticPressureZeroStr));
                    values.Add(new NPOIValue(sheetName, 13, 1, rData.StaticPressureValue.StaticPressureValueChangeType));
                    values.Add(new NPOIValue(sheetName, 11, 3, rData.StaticPressureValue.LowerUnderAtmosphereValue));
                    values.Add(new NPOIValue(sheetName, 12, 3, rData.StaticPressureValue.LowerUnderStaticPressure));
                    // The unit is appended to the text directly, with no separator. For example,
                    // "1.6" and "MPa" become "1.6MPa".
                    values.Add(new NPOIValue(sheetName, 12, 7, rData.StaticPressureStr + rData.StaticPressure.SUnit));
                    values.Add(new NPOIValue(sheetName, 14, 7, rData.ExportMaxStaticPressureErrorStr));
                    values.Add(new NPOIValue(sheetName, 15, 7, rData.ExportToleranceOfSatticPressureStr));
                }

                //示值误差
                values.Add(new NPOIValue(sheetName, 2, 3, GetCalItemSettingTxt(rData.TestItemOfReadingErrorWithCode)));

                values.Add(new NPOIValue(sheetName, 3, 3, rData.MaxReadingErrorStr));
                values.Add(new NPOIValue(sheetName, 4, 3, rData.ToleranceOfReadingStr));

                //回程误差
                values.Add(new NPOIValue(sheetName, 6, 3, GetCalItemSettingTxt(rData.TestItemOfHysteresisErrorWithCode)));

                values.Add(new NPOIValue(sheetName, 7, 3, rData.MaxHysteresisErrorStr));
                values.Add(new NPOIValue(sheetName, 8, 3, rData.ToleranceOfHysteresisErrorStr));
                // Rows 9, 10, 17 and 18 repeat the maximum and tolerance strings, passed through
                // ConvertToStringWithoutUnit, next to the original strings in rows 3, 4, 7 and 8.
                values.Add(new NPOIValue(sheetName, 9, 3, ConvertToStringWithoutUnit(rData.MaxHysteresisErrorStr)));
                values.Add(new NPOIValue(sheetName, 10, 3, ConvertToStringWithoutUnit(rData.ToleranceOfHysteresisErrorStr)));
                values.Add(new NPOIValue(sheetName, 17, 3, ConvertToStringWithoutUnit(rData.MaxReadingErrorStr)));
                values.Add(new NPOIValue(sheetName, 18, 3, ConvertToStringWithoutUnit(rData.ToleranceOfReadingStr)));

                //未通过原因
                values.Add(new NPOIValue(sheetName, 2, 4, rData.NoPassContent));

                //最大允许误差（%）
                values.Add(new NPOIValue(sheetName, 2, 7, rData.ToleranceOfReadingPercentStr));
                //示值误差
                values.Add(new NPOIValue(sheetName, 3, 7, rData.MaxReadingErrorPercentStr));

                //最大允许回程误差（%）
                values.Add(new NPOIValue(sheetName, 5, 7, rData.ToleranceOfHysteresisPercentStr));
                //回程误差
                values.Add(new NPOIValue(sheetName, 6, 7, rData.MaxHysteresisErrorPercentStr));

                //最大允许误差
                values.Add(new NPOIValue(sheetName, 2, 9, rData.ToleranceOfReading));
                //示值误差
                values.Add(new NPOIValue(sheetName, 3, 9, rData.MaxReadingError));

                //最大允许回程误差
                values.Add(new NPOIValue(sheetName, 5, 9, rData.ToleranceOfHysteresisError));
                //回程误差
                values.Add(new NPOIValue(sheetName, 6, 9, rData.MaxHysteresisError));
            }

            return values;
        }

        #endregion

        #region 获取压力点数据

        /// <summary>
        /// Writes two tables. The first holds one row per set point and cycle of readings, placed
        /// by the profile. The second holds one row per final result entry, starting at
        /// FINALRESULTROWNUMBER.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(
            TestDataBase testDataBase,
            string sheetName)
        {
            var values = new List<NPOIValue>();

            var rData = testDataBase as JJG882_2019_TestData;
            if (rData != null)
            {
                // Only the presence of pressure data is checked here; the loops below read
                // rData.Profile without checking it.
                if (rData.PressureData != null && rData.PressureData.Count > 0)
                {
                    // Rows follow the order of the profile's points, not the order of
                    // PressureData, so point index i fixes the row inside each cycle block.
                    for (var i = 0; i < rData.Profile.Points.Count; i++)
                    {
                        var setPointValue = rData.Profile.Points[i].SetPoint;

                        for (int j = 0; j < rData.Profile.Cycles; j++)
                        {
                            // Readings are matched by set point value and cycle index. If several
                            // match, only the first is used; if none match, that row is left
                            // blank.
                            var pressure = rData.PressureData.Where(t => t.CalibrationPoint.SetPoint == setPointValue && t.CycleIndex == j).FirstOrDefault();

                            if (pressure == null)
                                continue;

                            // 示值行数
                            var rowNumber = FIRSTLINE + i + INTERVALSROWNUMBER * j;

                            // When the reading's CycleNumber is above 3, the row moves down one
                            // more block. The example above then lands on 96.
                            if (pressure?.CycleNumber > 3)
                            {
                                rowNumber += INTERVALSROWNUMBER;
                            }

                            values.Add(new NPOIValue(sheetName, rowNumber, 1, pressure.CalibrationPoint.SequenceNumber));
                            values.Add(new NPOIValue(sheetName, rowNumber, 2, pressure.CalibrationPoint.BindingSetPoint));
                            values.Add(new NPOIValue(sheetName, rowNumber, 3, pressure.NominalValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 4, pressure.AscRefValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 5, pressure.DescRefValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 6, pressure.AscRefEMFStr));
                            values.Add(new NPOIValue(sheetName, rowNumber, 7, pressure.DescRefEMFStr));
                            values.Add(new NPOIValue(sheetName, rowNumber, 8, pressure.AscUUTValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 9, pressure.DescUUTValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 10, pressure.ToleranceOfReadingString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 11, pressure.AscReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 12, pressure.DescReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 13, pressure.ReadingErrorString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 14, pressure.ToleranceOfHysteresisError));
                            values.Add(new NPOIValue(sheetName, rowNumber, 15, pressure.HysteresisErrorString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 16, pressure.AscUUTCorrectionValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 17, pressure.DescUUTCorrectionValueString));
                            values.Add(new NPOIValue(sheetName, rowNumber, 18, pressure.AltitudeCorrectionString));
                        }
                    }
                }

                // Final results are written one after another from row 130, whatever their set
                // point.
                if (rData.PressureDataFinalResult != null && rData.PressureDataFinalResult.Count > 0)
                {
                    var rowNumber = FINALRESULTROWNUMBER;

                    foreach (var pressure in rData.PressureDataFinalResult)
                    {
                        // A null entry is skipped without advancing rowNumber, so the next entry
                        // takes its row and no gap is left.
                        if (pressure == null)
                            continue;

                        values.Add(new NPOIValue(sheetName, rowNumber, 1, pressure.CalibrationPoint.SequenceNumber));
                        values.Add(new NPOIValue(sheetName, rowNumber, 2, pressure.CalibrationPoint.BindingSetPoint));
                        values.Add(new NPOIValue(sheetName, rowNumber, 3, pressure.MaxReadingErrorString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 4, pressure.MaxHysteresisErrorString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 5, pressure.IsReadingErrorPass));
                        values.Add(new NPOIValue(sheetName, rowNumber, 6, pressure.IsHysteresisErrorPass));
                        values.Add(new NPOIValue(sheetName, rowNumber, 7, pressure.AscAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 8, pressure.DescAverageValueString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 9, pressure.AverageValueOfAscDescAverageString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 10, pressure.UUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 11, pressure.AscUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 12, pressure.DescUUTValueAtMaxErrorString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 13, pressure.AscUUTMaxErrorValueString));
                        values.Add(new NPOIValue(sheetName, rowNumber, 14, pressure.DescUUTMaxErrorValueString));
                        // Uncertainty columns 18 to 21 are filled only when an expanded
                        // uncertainty value exists; columns 15 to 17 are never written here.
                        if (pressure.Uncertainty?.Uncertainty != null)
                        {
                            // Column 18 holds the expanded uncertainty divided by K. For example,
                            // a value of 0.02 with K = 2 gives 0.01, while columns 19 and 20 keep
                            // 2 and 0.02.
                            values.Add(new NPOIValue(sheetName, rowNumber, 18, pressure.Uncertainty.Uncertainty.Value / pressure.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowNumber, 19, pressure.Uncertainty.K));
                            values.Add(new NPOIValue(sheetName, rowNumber, 20, pressure.Uncertainty.Uncertainty.Value));
                            values.Add(new NPOIValue(sheetName, rowNumber, 21, pressure.Uncertainty.EUncertaintyString));
                        }

                        // The row advances only after a non-null entry has been written.
                        rowNumber++;
                    }
                }
            }

            return values;
        }

        #endregion
    }
}
