/********************************************************************
    created:	2020/3/3
    created:	3:3:2020   17:43
    filename: 	Temperature_NPOIExportData\ISO17025_TemperatureIndicator_ExportData.cs
    file path:	Temperature_NPOIExportData
    file base:	ISO17025_TemperatureIndicator_ExportData
    file ext:	cs
    
    purpose:	单台计量数据的数据
 				1、导出数据
 				2、导入数据(到对应字段)
 				3、导入证书(得到对应导出的字段)
*********************************************************************/

using System;
using System.Collections.Generic;
using Cal2.Wpf.ModuleBase.Localization;

using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.Wpf.ModuleBase;
using System.Windows;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.Process;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Fills cell values for a temperature indicator certificate workbook. As in the display
    /// version, each override appends its cells after the base ones, and only when the record or
    /// test data has the expected concrete type.
    /// </summary>
    public class ISO17025_TemperatureIndicator_ExportData : Pro_ExportDataBase, ITelveria
    {
        #region Const

        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT";

        private const string SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL";

        #endregion Const

        #region Field 属性

        public static int OneCycleWidthInExcel = 13;

        public static int FirstDataRow = 6;

        /// <summary>
        /// Suffix appended to the error and tolerance strings written below, both in the data
        /// sheets and on the cover. It is empty by default and, being static, is shared by all
        /// instances.
        /// </summary>
        public static string DataUnit = string.Empty;

        #endregion Field 属性

        #region 方法   

        public override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> array = base.GetInfo_UUTInfo_UUTIndexInfo();
            // The three info cells at rows 27–29, column 3, are added only for indicator gauge
            // info; other UUT info returns the base list unchanged.
            var temperatureinfo = CalRecord.UUTInfo as Pro_TemperatureIndicatorGaugeInfo;

            if (temperatureinfo != null)
            {
                array.Add(new NPOIValue(InfoSheetName, 27, 3, temperatureinfo.InputSignalType.Name));
                array.Add(new NPOIValue(InfoSheetName, 28, 3, temperatureinfo.InputSignalElectricUnit));
                array.Add(new NPOIValue(InfoSheetName, 29, 3, temperatureinfo.BaseErrorCalType.LangRes));
            }

            return array;
        }

        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> array = base.GetData_TestItemInfo(testDataBase, sheetName);

            // Every cell below needs digital indicator test data; any other type leaves only the
            // base entries.
            var temperature = testDataBase as Pro_DigitalIndicator_TestData;

            if (temperature != null)
            {
                array.Add(new NPOIValue(sheetName, 2, 2, temperature.ToleranceOfReadingStr));
                array.Add(new NPOIValue(sheetName, 4, 2, temperature.MaxReadingErrorStr));
                array.Add(new NPOIValue(sheetName, 6, 2, temperature.InsulationResistanceValue));

                // The compensation wire is written only when the profile is a process calibration
                // profile.
                if (temperature.Profile != null && temperature.Profile is ProcessCalibrationProfile)
                {
                    array.Add(new NPOIValue(sheetName, 8, 2, (temperature.Profile as ProcessCalibrationProfile).CompenstationWire));
                }
                array.Add(new NPOIValue(sheetName, 10, 2, temperature.IndicationFluValueStr));
                array.Add(new NPOIValue(sheetName, 12, 2, temperature.ShiftValue));

                // Rows 14–19 are written with the same values to Data2SheetName and then to the
                // given sheet. Row 14 holds the raw set-point tolerance, while row 17 formats it
                // as "±" + value + DataUnit; for example, 1.5 with an empty unit gives "±1.5".
                array.Add(new NPOIValue(Data2SheetName, 14, 2, temperature.ToleranceOfSetPoint));
                array.Add(new NPOIValue(Data2SheetName, 15, 2, temperature.MaxHysteresisErrorStr + DataUnit));
                array.Add(new NPOIValue(Data2SheetName, 16, 2, temperature.MaxReadingErrorStr + DataUnit));
                array.Add(new NPOIValue(Data2SheetName, 17, 2, "±" + temperature.ToleranceOfSetPoint.ToString() + DataUnit));
                array.Add(new NPOIValue(Data2SheetName, 18, 2, temperature.ZeroErrorStr + DataUnit));
                array.Add(new NPOIValue(Data2SheetName, 19, 2, temperature.FullErrorStr + DataUnit));

                array.Add(new NPOIValue(sheetName, 14, 2, temperature.ToleranceOfSetPoint));
                array.Add(new NPOIValue(sheetName, 15, 2, temperature.MaxHysteresisErrorStr + DataUnit));
                array.Add(new NPOIValue(sheetName, 16, 2, temperature.MaxReadingErrorStr + DataUnit));
                array.Add(new NPOIValue(sheetName, 17, 2, "±" + temperature.ToleranceOfSetPoint.ToString() + DataUnit));
                array.Add(new NPOIValue(sheetName, 18, 2, temperature.ZeroErrorStr + DataUnit));
                array.Add(new NPOIValue(sheetName, 19, 2, temperature.FullErrorStr + DataUnit));

                // Row 67 holds the set point and switch error maxima and their tolerance texts,
                // each tolerance with DataUnit appended.
                array.Add(new NPOIValue(sheetName, 67, 2, temperature.MaxSetPointErrorStr));
                array.Add(new NPOIValue(sheetName, 67, 5, temperature.MaxSwitchErrorStr));
                array.Add(new NPOIValue(sheetName, 67, 8, temperature.ToleranceOfSetPointStr + DataUnit));
                array.Add(new NPOIValue(sheetName, 67, 8, temperature.ToleranceOfSwitchStr + DataUnit));

                // Column 5 of rows 2–16 holds the setting text of each test item, and row 18 the
                // overall result. Row 2 column 6 holds the text for a failed result.
                array.Add(new NPOIValue(sheetName, 2, 5, GetCalItemSettingTxt(temperature.TestItemOfAppearanceCheckWithCode)));
                array.Add(new NPOIValue(sheetName, 3, 5, GetCalItemSettingTxt(temperature.TestItemOfSetPointWithCode)));
                array.Add(new NPOIValue(sheetName, 4, 5, GetCalItemSettingTxt(temperature.TestItemOfReadingErrorWithCode)));
                array.Add(new NPOIValue(sheetName, 5, 5, GetCalItemSettingTxt(temperature.TestItemOfSwitchWithCode)));
                array.Add(new NPOIValue(sheetName, 6, 5, GetCalItemSettingTxt(temperature.TestItemOfInsulationResistanceWithCode)));
                array.Add(new NPOIValue(sheetName, 8, 5, GetCalItemSettingTxt(temperature.TestItemOfInsulationStrengthWithCode)));
                array.Add(new NPOIValue(sheetName, 10, 5, GetCalItemSettingTxt(temperature.TestItemOfStabilityWithCode)));
                array.Add(new NPOIValue(sheetName, 12, 5, GetCalItemSettingTxt(temperature.IsPassIndicationFluWithCode)));
                array.Add(new NPOIValue(sheetName, 14, 5, GetCalItemSettingTxt(temperature.IsPassIndicationShiftWithCode)));
                array.Add(new NPOIValue(sheetName, 16, 5, GetCalItemSettingTxt(temperature.TestItemOfKeepWorkingWithCode)));
                array.Add(new NPOIValue(sheetName, 18, 5, GetCalItemSettingTxt(temperature.TestResultWithCode)));
                array.Add(new NPOIValue(sheetName, 2, 6, temperature.NoPassContent));
            }

            return array;
        }

        /// <summary>
        /// isAsLeft picks which test data GetTestData returns and is passed on to each cover item,
        /// so the same three items are produced for either state.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> coverResult = base.GetCoverResultInfo(isAsLeft);

            // Test data of any other type, or a null result, adds nothing beyond the base cover
            // entries.
            Pro_DigitalIndicator_TestData temperature = GetTestData(isAsLeft) as Pro_DigitalIndicator_TestData;

            if (temperature != null)
            {
                coverResult.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.INDICATOR_ERROR, temperature.MaxReadingErrorStr + DataUnit, isAsLeft));
                coverResult.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.HYSTERESIS_ERROR, temperature.MaxHysteresisErrorStr + DataUnit, isAsLeft));
                // The cover tolerance uses the same "±" + ToleranceOfSetPoint + DataUnit text as
                // row 17 of the data sheets.
                coverResult.AddRange(GetCoverParamResult(ExportDataBase.CoverResultItem.TOLERANCE, "±" + temperature.ToleranceOfSetPoint.ToString() + DataUnit, isAsLeft));
            }

            return coverResult;
        }

        public override List<string> AllSheetNames
        {
            get
            {
                // Base names come first, then the two record sheet keys, on every get.
                var namelist = base.AllSheetNames;
                namelist.AddRange(new List<string>() { SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT , SHEETNAME_SELVENO_RECORD_FOUNDCHANGEPOINT_AFAL} );
                return namelist;
            }
        }

        /// <summary>
        /// Only true yields the localized pass text; false and null both yield the not-passed text.
        /// </summary>
        public string IsPassed(bool? isPassed)
        {
            if (isPassed != null && isPassed == true)
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
            else
                return LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
        }

        public enum EnumErrorType
        {
            ReadingError,
            ReadingErrorPercent,
        }

        /// <summary>
        /// Returns the text of whichever of the ascending and descending errors has the larger
        /// absolute value. On a tie the strict comparison picks the descending text, and an
        /// unlisted enum value gives an empty string.
        /// </summary>
        private string ErrorCalculate(Pro_SingleCyclePointData_Base singleData, EnumErrorType errorType)
        {
            switch (errorType)
            {
                case EnumErrorType.ReadingError:
                    return Math.Abs(singleData.AscReadingError) > Math.Abs(singleData.DescReadingError) ? singleData.AscReadingErrorStr : singleData.DescReadingErrorStr;

                case EnumErrorType.ReadingErrorPercent:
                    return Math.Abs(singleData.AscReadingErrorPercent) > Math.Abs(singleData.DescReadingErrorPencent) ? singleData.AscReadingErrorPercentStr : singleData.DescReadingErrorPercentStr;

                default:
                    return string.Empty;
            }
        }

        #endregion 方法
    }
}
