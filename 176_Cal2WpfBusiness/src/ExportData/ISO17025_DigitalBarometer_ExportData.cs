/*
 * Collects the cell values for a digital barometer's raw record and certificate workbook as lists
 * of NPOIValue entries, each giving a sheet name, a row, a column and a value. Device details come
 * from CalRecord.UUTInfo, and readings come from test data cast to JJG1084_2013_TestData. If a
 * cast yields null, that part of the output is skipped, and a method may return an empty list.
 * Each method builds and returns a new list, so the only state they share is what the base class
 * provides: CalRecord, TestData, InfoSheetName and GetTestData.
 */
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase;
using System.Collections.Generic;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// ISO17025、数字气压计的原始记录及证书导出类
    /// </summary>
    public class ISO17025_DigitalBarometer_ExportData : PressureExportDataBase, ITelveria
    {
        /// <summary>
        /// Writes the device's sensor type, range, lower and upper limits, range unit, accuracy and
        /// resolution into column 3 of the info sheet, on every other row from 3 to 15. The test
        /// profile's cycle count goes to row 67. This happens even when the device info is not a
        /// DigitalBarometerInfo.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var continues = new List<NPOIValue>();
            var m_DigitalBarometerInfo = CalRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.DigitalBarometerInfo;
            if (m_DigitalBarometerInfo != null)
            {
                continues.Add(new NPOIValue(InfoSheetName, 3, 3, m_DigitalBarometerInfo.SensorType));
                continues.Add(new NPOIValue(InfoSheetName, 5, 3, m_DigitalBarometerInfo.Range));
                continues.Add(new NPOIValue(InfoSheetName, 7, 3, m_DigitalBarometerInfo.Range.Down.P));
                continues.Add(new NPOIValue(InfoSheetName, 9, 3, m_DigitalBarometerInfo.Range.Up.P));
                continues.Add(new NPOIValue(InfoSheetName, 11, 3, m_DigitalBarometerInfo.Range.Unit));
                continues.Add(new NPOIValue(InfoSheetName, 13, 3, m_DigitalBarometerInfo.Accuracy));
                continues.Add(new NPOIValue(InfoSheetName, 15, 3, m_DigitalBarometerInfo.Resolution));
            }
            if ((TestData != null) && (TestData.Profile != null))
            {
                continues.Add(new NPOIValue(InfoSheetName, 67, 3, TestData.Profile.Cycles));
            }
            return continues;
        }

        /// <summary>
        /// Returns an empty list, so this class adds no calibration-result block to the info sheet.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            return new List<NPOIValue>();
        }

        /// <summary>
        /// Writes one row per set point, starting at row 3 and using columns 23 to 27. A null item
        /// is skipped, but the loop index still advances, so its row stays blank and later numbers
        /// keep their position. For example, if the second item is null, row 4 is empty and the
        /// third point shows number 3 on row 5.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            var continues = new List<NPOIValue>();
            var testData = TestData as JJG1084_2013_TestData;
            if ((testData != null) && (testData.SetPointResult != null))
            {
                for (int i = 0; i < testData.SetPointResult.Count; i++)
                {
                    int row = 3 + i;
                    var item = testData.SetPointResult[i];
                    if (item == null) continue;

                    continues.Add(new NPOIValue(InfoSheetName, row, 23, i + 1));
                    continues.Add(new NPOIValue(InfoSheetName, row, 24, item.AverageRefValueString));
                    continues.Add(new NPOIValue(InfoSheetName, row, 25, item.AverageValueOfAscDescAverageString));
                    continues.Add(new NPOIValue(InfoSheetName, row, 26, item.AverageReadingErrorString));
                    continues.Add(new NPOIValue(InfoSheetName, row, 27, item.AverageReadingErrorModString));
                }
            }
            return continues;
        }

        /// <summary>
        /// Places the test-level maximum reading error and hysteresis error, each as an absolute
        /// value and as a percent, and the overall test result. They go into a fixed block at rows
        /// 2 and 4 and columns 1, 3 and 5.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            var continues = new List<NPOIValue>();

            var testData = testDataBase as JJG1084_2013_TestData;
            if (testData != null)
            {
                continues.Add(new NPOIValue(sheetName, 2, 1, testData.MaxReadingErrorStr));
                continues.Add(new NPOIValue(sheetName, 4, 1, testData.MaxReadingErrorPercentStr));
                continues.Add(new NPOIValue(sheetName, 2, 3, testData.MaxHysteresisErrorStr));
                continues.Add(new NPOIValue(sheetName, 4, 3, testData.MaxHysteresisErrorPercentStr));
                continues.Add(new NPOIValue(sheetName, 2, 5, testData.TestResult));
            }
            return continues;
        }

        /// <summary>
        /// Lays out each set point i on two rows. The main row 31+i holds the raw readings,
        /// uncertainty and derived results. The adjustment row 64+i holds the correction values. As
        /// in the info sheet, a null item leaves both of its rows empty.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            var continues = new List<NPOIValue>();

            var testData = testDataBase as JJG1084_2013_TestData;
            if (testData != null)
            {
                if ((testData.SetPointResult != null) && (testData.SetPointResult.Count > 0))
                {
                    for (int i = 0; i < testData.SetPointResult.Count; i++)
                    {
                        var item = testData.SetPointResult[i];
                        if (item == null) continue;

                        int row_position = 31 + i;
                        continues.Add(new NPOIValue(sheetName, row_position, 0, i + 1));
                        continues.Add(new NPOIValue(sheetName, row_position, 1, item.CalibrationPoint.BindingSetPoint));
                        #region 校准数据
                        if ((item.SetPointDataList != null) && (item.SetPointDataList.Count > 0))
                        {
                            for (int c = 0; c < item.SetPointDataList.Count; c++)
                            {
                                // Each cycle c takes four columns: ascending reference, ascending
                                // UUT, descending reference and descending UUT. The first two
                                // cycles are shifted left by 16, so c=0 starts at column 2 and c=1
                                // at column 6, filling columns 2 to 9. From c=2 on, cycles start
                                // at column 26, then 30, and so on, which skips the result columns
                                // 10 to 21.
                                int colNumber = 18 + 4 * c;
                                colNumber -= c < 2 ? 16 : 0;
                                continues.Add(new NPOIValue(sheetName, row_position, colNumber, item.SetPointDataList[c].AscRefValueString));
                                continues.Add(new NPOIValue(sheetName, row_position, colNumber + 1, item.SetPointDataList[c].AscUUTValueString));
                                continues.Add(new NPOIValue(sheetName, row_position, colNumber + 2, item.SetPointDataList[c].DescRefValueString));
                                continues.Add(new NPOIValue(sheetName, row_position, colNumber + 3, item.SetPointDataList[c].DescUUTValueString));
                            }
                        }
                        #endregion
                        // These cells are written only when an expanded uncertainty value is
                        // present. Column 59 receives the standard uncertainty, the expanded value
                        // divided by K. For example, U=0.2 with K=2 gives 0.1. K and U themselves
                        // go to columns 60 and 61.
                        if (item.Uncertainty?.Uncertainty != null)
                        {
                            continues.Add(new NPOIValue(sheetName, row_position, 59, item.Uncertainty.Uncertainty.Value / item.Uncertainty.K));
                            continues.Add(new NPOIValue(sheetName, row_position, 60, item.Uncertainty.K));
                            continues.Add(new NPOIValue(sheetName, row_position, 61, item.Uncertainty.Uncertainty.Value));
                            continues.Add(new NPOIValue(sheetName, row_position, 62, item.Uncertainty.EUncertaintyString));
                        }
                        #region 调整
                        int row_position_1 = 64 + i;

                        continues.Add(new NPOIValue(sheetName, row_position_1, 0, i + 1));
                        continues.Add(new NPOIValue(sheetName, row_position_1, 1, item.CalibrationPoint.BindingSetPoint));
                        if ((item.SetPointDataList != null) && (item.SetPointDataList.Count > 0))
                        {
                            for (int c = 0; c < item.SetPointDataList.Count; c++)
                            {
                                // Corrections use two columns per cycle, ascending and then
                                // descending, from column 2. So c=0 fills columns 2 and 3, and c=1
                                // fills 4 and 5.
                                int colNumber = 2 * c;
                                continues.Add(new NPOIValue(sheetName, row_position_1, colNumber + 2, item.SetPointDataList[c].AscUUTCorrectionValueString));
                                continues.Add(new NPOIValue(sheetName, row_position_1, colNumber + 3, item.SetPointDataList[c].DescUUTCorrectionValueString));
                            }
                        }
                        #endregion
                        #region data

                        continues.Add(new NPOIValue(sheetName, row_position, 10, item.AverageRefValueString));

                        // Column 11 always receives the constant 0 for every set point.
                        continues.Add(new NPOIValue(sheetName, row_position, 11, 0));

                        continues.Add(new NPOIValue(sheetName, row_position, 12, item.AverageValueOfAscDescAverageString));

                        // The tolerance comes from the test as a whole, not from the set point, so
                        // every row shows the same value. Its unit is removed before it is
                        // written.
                        continues.Add(new NPOIValue(sheetName, row_position, 13, ExportDataBase.ConvertToStringWithoutUnit(testData.ToleranceOfReadingStr)));
                        continues.Add(new NPOIValue(sheetName, row_position, 14, item.AscAverageReadingErrorString));
                        continues.Add(new NPOIValue(sheetName, row_position, 15, item.DescAverageReadingErrorString));
                        continues.Add(new NPOIValue(sheetName, row_position, 16, item.MaxReadingErrorString));
                        continues.Add(new NPOIValue(sheetName, row_position, 17, item.MaxReadingErrorPercentString));
                        continues.Add(new NPOIValue(sheetName, row_position, 18, item.MaxHysteresisErrorString));
                        continues.Add(new NPOIValue(sheetName, row_position, 19, item.TARString));
                        continues.Add(new NPOIValue(sheetName, row_position, 20, item.CalibrationState));
                        continues.Add(new NPOIValue(sheetName, row_position, 21, item.DUTRepeatabilityString));
                        #endregion
                    }
                }
            }
            return continues;
        }
        /// <summary>
        /// Starts from the base class's cover entries for the selected as-left or as-found data. It
        /// then appends the indicator error and hysteresis error, both as percentage strings. If
        /// that test data is not JJG1084_2013_TestData, only the base entries are returned.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            var continues = base.GetCoverResultInfo(isAsLeft);
            var testData = GetTestData(isAsLeft) as JJG1084_2013_TestData;
            if (testData != null)
            {
                continues.AddRange(GetCoverParamResult(CoverResultItem.INDICATOR_ERROR, testData.MaxReadingErrorPercentStr, isAsLeft));
                continues.AddRange(GetCoverParamResult(CoverResultItem.HYSTERESIS_ERROR, testData.MaxHysteresisErrorPercentStr, isAsLeft));
            }

            return continues;
        }
    }
}
