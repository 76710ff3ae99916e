/*
 * Builds the spreadsheet cells for a multimeter calibration export and picks which template sheets
 * to keep. Each override returns a list of NPOIValue entries, each holding a sheet name, row,
 * column and value. The info overrides place device details and per-item settings on the info
 * sheet at fixed positions. The data overrides lay out every test item, range and set point of the
 * JJF1587_2016TestData on a given sheet. GetRemainingTemplateSheetNames chooses the certificate,
 * notice or record sheet from the record's standard, export type and result.
 */
using Cal2.DomainModel.Calibration.SetPointData.Electrical;
using Cal2.DomainModel.Calibration.TestData.Electrical;
using Cal2.DomainModel.Multimeter;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Electrical export specialised for JJF1587_2016TestData; other test data types yield no cells
    /// from the data overrides and only the base cells from the result info.
    /// </summary>
    public class JJF1587_2016_ExportData :ElectricalExportDataBase
    {
        /// <summary>
        /// Writes the device's model, category, display digits and note into column 3 of the info
        /// sheet; returns an empty list when the record has no multimeter model.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> result = new List<NPOIValue>();
            var uut = (this.CalRecord.TestData as JJF1587_2016TestData).MultimeterModel;

            if (uut != null)
            {
                result.Add(new NPOIValue(InfoSheetName, 3, 3, uut.DeviceModel));
                string devCategoryTxt = "";
                // Only the three listed categories get text; any other category leaves an empty
                // string in row 5.
                switch (uut.Category)
                {
                    case MultimeterCategory.Auto:
                        devCategoryTxt = LanguageHelper.Instance.GetString("LANG_MULTIMETER_DEVICE_CATEGORY_AUTO");
                        break;
                    case MultimeterCategory.Manual:
                        devCategoryTxt = LanguageHelper.Instance.GetString("LANG_MULTIMETER_DEVICE_CATEGORY_MANUAL");
                        break;
                    case MultimeterCategory.FullAuto:
                        devCategoryTxt = LanguageHelper.Instance.GetString("LANG_MULTIMETER_DEVICE_CATEGORY_FULLAUTO");
                        break;
                }
                result.Add(new NPOIValue(InfoSheetName, 5, 3, devCategoryTxt));
                // The stored DisplayBits integer is turned into the enum, and its description is
                // used as a language resource key for the shown text.
                var bitType = (DisplayBitsType)Enum.ToObject(typeof(DisplayBitsType), uut.DisplayBits);
                var bitInfo = LanguageHelper.Instance.GetString(EnumHelper<DisplayBitsType>.GetDescription(bitType));
                result.Add(new NPOIValue(InfoSheetName, 7, 3, bitInfo));
                result.Add(new NPOIValue(InfoSheetName, 11, 3, uut.Note));
            }
            return result;
        }

        /// <summary>
        /// Keeps the base class's result cells and appends the setting text of each indicator check
        /// in column 20, one item every two rows from 5 to 15, plus the coded test result at row
        /// 28.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> result = base.GetInfo_CalibrationResultInfo();
            JJF1587_2016TestData testData = this.TestData as JJF1587_2016TestData;

            if (testData != null)
            {
                result.Add(new NPOIValue(InfoSheetName, 5, 20, GetCalItemSettingTxt(testData.TestItemOfAppearanceCheck)));
                result.Add(new NPOIValue(InfoSheetName, 7, 20, GetCalItemSettingTxt(testData.IndicatorItemOfDCVolt)));
                result.Add(new NPOIValue(InfoSheetName, 9, 20, GetCalItemSettingTxt(testData.IndicatorItemOfACVolt)));
                result.Add(new NPOIValue(InfoSheetName, 11, 20, GetCalItemSettingTxt(testData.IndicatorItemOfDCAmp)));
                result.Add(new NPOIValue(InfoSheetName, 13, 20, GetCalItemSettingTxt(testData.IndicatorItemOfACAmp)));
                result.Add(new NPOIValue(InfoSheetName, 15, 20, GetCalItemSettingTxt(testData.IndicatorItemOfOhm)));
                result.Add(new NPOIValue(InfoSheetName, 28, 20, GetCalItemSettingTxt(testData.TestResultWithCode)));
            }

            return result;
        }

        /// <summary>
        /// Fixed order of the column blocks written by GetData_TestDataInfo; reordering it moves
        /// every block on the data sheet.
        /// </summary>
        List<MultimeterTestItem> Items = new List<MultimeterTestItem>() {
            MultimeterTestItem.DCVOLT,
            MultimeterTestItem.ACVOLT,
            MultimeterTestItem.DCAMP,
            MultimeterTestItem.ACAMP,
            MultimeterTestItem.DCOHM
        };
        /// <summary>
        /// Writes one row per item in rows 1 to 5 (DC volt, DC amp, ohm, AC volt, AC amp, an order
        /// that differs from Items). Column 1 holds 1 when the item is checked, column 2 its range
        /// count, and column 3 the inverse flag of column 1.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            JJF1587_2016TestData testData = testDataBase as JJF1587_2016TestData;

            if (testData != null && testData.MultimeterModel != null)
            {
                list.Add(new NPOIValue(sheetName, 1, 1, testData.IndicatorItemOfDCVolt.IsCheck ? 1 : 0));
                list.Add(new NPOIValue(sheetName, 1, 2, testData.IndicatorItemOfDCVolt?.RangeDatas.Count));
                list.Add(new NPOIValue(sheetName, 1, 3, testData.IndicatorItemOfDCVolt.IsCheck ? 0 : 1));

                list.Add(new NPOIValue(sheetName, 2, 1, testData.IndicatorItemOfDCAmp.IsCheck ? 1 : 0));
                list.Add(new NPOIValue(sheetName, 2, 2, testData.IndicatorItemOfDCAmp?.RangeDatas.Count));
                list.Add(new NPOIValue(sheetName, 2, 3, testData.IndicatorItemOfDCAmp.IsCheck ? 0 : 1));

                list.Add(new NPOIValue(sheetName, 3, 1, testData.IndicatorItemOfOhm.IsCheck ? 1 : 0));
                list.Add(new NPOIValue(sheetName, 3, 2, testData.IndicatorItemOfOhm?.RangeDatas.Count));
                list.Add(new NPOIValue(sheetName, 3, 3, testData.IndicatorItemOfOhm.IsCheck ? 0 : 1));

                list.Add(new NPOIValue(sheetName, 4, 1, testData.IndicatorItemOfACVolt.IsCheck ? 1 : 0));
                list.Add(new NPOIValue(sheetName, 4, 2, testData.IndicatorItemOfACVolt?.RangeDatas.Count));
                list.Add(new NPOIValue(sheetName, 4, 3, testData.IndicatorItemOfACVolt.IsCheck ? 0 : 1));

                list.Add(new NPOIValue(sheetName, 5, 1, testData.IndicatorItemOfACAmp.IsCheck ? 1 : 0));
                list.Add(new NPOIValue(sheetName, 5, 2, testData.IndicatorItemOfACAmp?.RangeDatas.Count));
                list.Add(new NPOIValue(sheetName, 5, 3, testData.IndicatorItemOfACAmp.IsCheck ? 0 : 1));
            }
            return list;
        }

        /// <summary>
        /// Lays out each item in Items as a column block on the sheet. Each range of a checked item
        /// gets its own ten-row block, and each set point gets one row within that block. Unchecked
        /// or missing items write nothing but still reserve their columns, so later blocks keep
        /// fixed positions.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(Cal2.DomainModel.Calibration.TestData.TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            JJF1587_2016TestData testData = testDataBase as JJF1587_2016TestData;

            if (testData != null)
            {
                int preRow, Col;
                Col = 1;
                // These widths are added to Col after each item: an AC item advances by DCGap
                // (13), a DC item by ACGap (12). Traced from Col 1, DCVOLT starts at 1, ACVOLT at
                // 13, DCAMP at 26, ACAMP at 38 and DCOHM at 51.
                int DCGap = 13, ACGap = 12;
                foreach (var item in Items)
                {
                    Cal2.DomainModel.Calibration.TestItem.TestDataItem.Electrical.MultimeterIndicatorTestDataItem tmp = testData.GetTestDataItem(item);
                    bool isAC = MultimeterTestItem.IsAC(item);
                    // acGap shifts the set point columns one to the right for AC items, making
                    // room for the frequency column.
                    int acGap = 0;
                    if (tmp != null && tmp.IsCheck)
                    {
                        for (int n = 0; n < tmp.RangeDatas.Count; n++)
                        {
                            var rangeData = tmp.RangeDatas[n];
                            if (rangeData != null)
                            {
                                // Range n starts at row 12 + 10n, for example rows 12, 22 and 32
                                // for the first three ranges. Set point m lands in row preRow + m,
                                // so ten set points fill a block exactly.
                                preRow = 12 + n * 10;
                                // Column Col holds the range's unit symbol, value, full text and
                                // set point count in the first four rows of the block.
                                list.Add(new NPOIValue(sheetName, preRow, Col, rangeData.Range.Unit.Symbol));
                                list.Add(new NPOIValue(sheetName, preRow + 1, Col, rangeData.Range.Value));
                                list.Add(new NPOIValue(sheetName, preRow + 2, Col, rangeData.Range.ToString()));
                                list.Add(new NPOIValue(sheetName, preRow + 3, Col, rangeData.SetPointDatas?.Count));

                                if (isAC)
                                {
                                    acGap = 1;
                                    // AC ranges also write the frequency unit, value and text in
                                    // Col + 1.
                                    list.Add(new NPOIValue(sheetName, preRow, Col + acGap, rangeData.Frequence.Unit.Display));
                                    list.Add(new NPOIValue(sheetName, preRow + 1, Col + acGap, rangeData.Frequence.Value));
                                    list.Add(new NPOIValue(sheetName, preRow + 2, Col + acGap, rangeData.Frequence.ToString()));
                                }

                                for (int m = 0; m < rangeData.SetPointDatas.Count; m++)
                                {
                                    MultimeterSetPointData setPointData = rangeData.SetPointDatas[m];
                                    // The set point value is written in two adjacent columns. The
                                    // reading, tolerance, reading error, uncertainty and verdict
                                    // follow to its right.
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 1, setPointData.SetPoint));
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 2, setPointData.SetPoint));
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 3, setPointData.UUTValueString));
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 4, setPointData.ToleranceString));
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 5, setPointData.ReadingErrorString));
                                    // The uncertainty cell is written only when a value exists. It
                                    // is rounded to the set point's DataDigits.
                                    if (setPointData.Uncertainty?.Uncertainty?.Value != null)
                                        list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 6, DecimalDigitsRound.Round((decimal)setPointData.Uncertainty?.Uncertainty?.Value, setPointData.DataDigits)));
                                    // A null Passed counts as false, so an unjudged set point is
                                    // written as "F".
                                    list.Add(new NPOIValue(sheetName, preRow + m, Col + acGap + 7, setPointData.Passed.GetValueOrDefault() ? "P" : "F"));
                                }
                            }
                        }
                    }
                    preRow = 12;
                    // Col advances whether or not the item was checked, keeping each item's block
                    // at the same columns.
                    Col = Col + (isAC ? DCGap : ACGap);
                }
            }
            return list;
        }

        /// <summary>
        /// Chooses the template sheets to keep for export. Null info or a null record falls through
        /// to the base choice.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(Cal2.Wpf.Business.Helper.CertificateExcelInfo info)
        {
            if (info != null && info.Record != null)
            {
                // Records under a non-JJG standard always get the ADT certificate sheet, whatever
                // the export type.
                if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        // A certificate export uses the certificate sheet only when the result is
                        // Pass or Completed. Any other status yields the notice sheet.
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID
                            || info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Completed.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }
                }
                else
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
            }

            // Also reached for JJG records whose export type is neither Certificate nor Record.
            return base.GetRemainingTemplateSheetNames(info);
        }
    }
}
