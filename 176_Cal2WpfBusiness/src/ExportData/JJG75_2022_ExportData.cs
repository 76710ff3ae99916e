/*
 * Builds the cell entries (sheet, row, column, value) that fill a spreadsheet certificate template
 * for a thermocouple calibration record, by overriding the info-sheet and data-sheet hooks of
 * TemperatureExportDataBase. Each override except the calibration config hook starts from the base
 * class's list. Each one casts the record's test data to JJG75_2022_TestData and appends cells at
 * fixed template positions. GetData_TestDataInfo walks every set point and its round-trip groups
 * and hands the rising and falling readings to GetData_TestDataSinglePointInfo. GroupBinding is
 * shared state between the two: the loop sets it for each group before calling the helper, which
 * folds it into a delimited parameter string.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Core;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.SpreadSheet.CertificateTemplate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace Cal2.Wpf.Business.ExportData
{
	public class JJG75_2022_ExportData : TemperatureExportDataBase
	{
        #region 已测参数 GroupBinding

        /// <summary>
        /// Holds the GroupBindingString of the round-trip group now being exported.
        /// GetData_TestDataInfo assigns it just before it calls the per-direction helper, and the
        /// helper reads it. It starts empty, so any helper call made before an assignment
        /// contributes an empty segment to the parameter string.
        /// </summary>
        private string _GroupBinding = "";

        public string GroupBinding
        {
            get { return _GroupBinding; }
            set { _GroupBinding = value; }
        }

        #endregion 已测参数 GroupBinding

        #region Info--UUT
        /// <summary>
        /// Adds the unit-under-test accuracy, graduation and diameter to column 3 of the info
        /// sheet, below whatever the base class produced. If UUTInfo is not an STDSTCInfo, the base
        /// list is returned unchanged.
        /// </summary>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> returnData = base.GetInfo_UUTInfo_UUTIndexInfo();

            STDSTCInfo uutInfo = CalRecord.UUTInfo as STDSTCInfo;
            if (uutInfo != null)
            {
                // For a regular-level accuracy, row 13 gets localized text: value 1 maps to the
                // class-one string and value 2 to the class-two string. Any other value, for
                // example 3, becomes "3" followed by the level suffix string. Any other accuracy
                // type writes the Accuracy object itself.
                if (uutInfo.Accuracy.Type == DomainModel.Temperatures.TemperatureAccuracyType.RegularLevel)
                {
                    if (uutInfo.Accuracy.Value == 1)
                        returnData.Add(new NPOIValue(InfoSheetName, 13, 3, LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_CLASSONE")));
                    else if (uutInfo.Accuracy.Value == 2)
                        returnData.Add(new NPOIValue(InfoSheetName, 13, 3, LanguageHelper.Instance.GetString("LANG_UUT_LEVEL_CLASSTWO")));
                    else
                        returnData.Add(new NPOIValue(InfoSheetName, 13, 3, string.Format("{0}{1}", uutInfo.Accuracy.Value, LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL1"))));
                }
                else
                {
                    returnData.Add(new NPOIValue(InfoSheetName, 13, 3, uutInfo.Accuracy));
                }
                // Row 15 always receives the raw numeric accuracy value, next to the text written
                // in row 13, so the template gets both a display form and a number.
                returnData.Add(new NPOIValue(InfoSheetName, 15, 3, uutInfo.Accuracy.Value));
                returnData.Add(new NPOIValue(InfoSheetName, 17, 3, uutInfo.Graduation));
                returnData.Add(new NPOIValue(InfoSheetName, 19, 3, uutInfo.TCDiameter));
            }
            return returnData;
        }
        #endregion

        #region Info--CalibrationInfo

        /// <summary>
        /// Builds a new list instead of extending the base result, so this hook exports only the
        /// six cells below, in column 15 on rows 3 to 15 in steps of two. It requires TestData to
        /// be a JJG75_2022_TestData, because the cast result is used without a null check.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> returnData = new List<NPOIValue>();
            JJG75_2022_TestData jJG75_2022_TestData = this.TestData as JJG75_2022_TestData;
            //返回测量温度点数据
            returnData.Add(new NPOIValue(InfoSheetName, 3, 15, jJG75_2022_TestData.SetPointUnitString));
            returnData.Add(new NPOIValue(InfoSheetName, 7, 15, jJG75_2022_TestData.TestItemOfIndicator.CalibrationItemProfile.Cycles));

            // The profile is cast to TemperatureCalibrationProfile, and the name of its
            // PointDivisionMethod value is written as text.
            returnData.Add(new NPOIValue(InfoSheetName, 9, 15, (jJG75_2022_TestData.Profile as DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile).PointDivisionMethod.ToString()));
            returnData.Add(new NPOIValue(InfoSheetName, 11, 15, jJG75_2022_TestData.TestItemOfIndicator.CalibrationItemProfile.Groups));
            returnData.Add(new NPOIValue(InfoSheetName, 13, 15, jJG75_2022_TestData.TestItemOfIndicator.CalibrationItemProfile.DownTripGroups));
            // Row 15 gets the number of set points. GetInfo_CalibrationResultData lists the same
            // points in rows starting at 3, so this count tells the template how many of those
            // rows are filled.
            returnData.Add(new NPOIValue(InfoSheetName, 15, 15, jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas.Count));
            return returnData;
        }

        #endregion Info--CalibrationInfo

        #region Info--CalibrationResultInfo

        /// <summary>
        /// Appends the test-item settings, notes and fixed-point parameters to columns 39 and 40 of
        /// the info sheet. Rows 17 to 32 carry the same values, in the same order, that
        /// GetData_TestItemInfo writes to rows 2 to 17 of the data sheet, so the two layouts must
        /// change together.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> returnData = base.GetInfo_CalibrationResultInfo();

            JJG75_2022_TestData jJG75_2022_TestData = this.TestData as JJG75_2022_TestData;
            if (jJG75_2022_TestData != null)
            {

                // Rows are offsets from 7 (7, 11, 13, 15), so the template rows between them stay
                // untouched. Each setting in column 39 has its note one column to the right.
                int row = 7;
                int col = 39;
                #region 检定项目
                //热电偶外观检查
                returnData.Add(new NPOIValue(InfoSheetName, row, col, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfAppearanceCheck)));
                //读数误差
                returnData.Add(new NPOIValue(InfoSheetName, row + 4, col, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError)));
                //测量重复性
                returnData.Add(new NPOIValue(InfoSheetName, row + 6, col, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability)));
                //回程误差
                returnData.Add(new NPOIValue(InfoSheetName, row + 8, col, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                #endregion

                #region 备注
                returnData.Add(new NPOIValue(InfoSheetName, row, col + 1, jJG75_2022_TestData.TestItemOfAppearanceCheck.Note));
                returnData.Add(new NPOIValue(InfoSheetName, row + 4, col + 1, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Note));
                returnData.Add(new NPOIValue(InfoSheetName, row + 6, col + 1, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability.Note));
                returnData.Add(new NPOIValue(InfoSheetName, row + 8, col + 1, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError.Note));
                #endregion


                // Row is reset to 15, which puts the parameter block at rows 17 to 32, starting
                // with the zinc certified value.
                row = 15;
                #region 锌点标准值
                returnData.Add(new NPOIValue(InfoSheetName, row + 2, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValueString));
                #endregion

                #region 锌点允差
                returnData.Add(new NPOIValue(InfoSheetName, row + 3, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.AllowableValueString));
                #endregion

                #region 铝点标准值
                returnData.Add(new NPOIValue(InfoSheetName, row + 4, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValueString));
                #endregion

                #region 铝点允差
                returnData.Add(new NPOIValue(InfoSheetName, row + 5, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.AllowableValueString));
                #endregion

                #region 锑点标准值
                returnData.Add(new NPOIValue(InfoSheetName, row + 6, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValueString));
                #endregion

                #region 锑点允差
                returnData.Add(new NPOIValue(InfoSheetName, row + 7, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.AllowableValueString));
                #endregion

                #region 铜点标准值
                returnData.Add(new NPOIValue(InfoSheetName, row + 8, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValueString));
                #endregion

                #region 铜点允差
                returnData.Add(new NPOIValue(InfoSheetName, row + 9, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Copper.AllowableValueString));
                #endregion


                #region 电势-温度公式
                // The a, b and c values of the reading-error item go to rows 25 to 27.
                returnData.Add(new NPOIValue(InfoSheetName, row + 10, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.a));
                returnData.Add(new NPOIValue(InfoSheetName, row + 11, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.b));
                returnData.Add(new NPOIValue(InfoSheetName, row + 12, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.c));
                #endregion

                #region 最高点标准值
                returnData.Add(new NPOIValue(InfoSheetName, row + 13, col, jJG75_2022_TestData.TestItemOfIndicator.LastCopperPointValuestr));
                #endregion


                #region 测量重复性稳定性
                // The stability rows put the tolerance before the measured error. The hysteresis
                // rows below reverse that order, with the error at row 31 and the tolerance at row
                // 32, matching the data sheet at rows 14 to 17.
                returnData.Add(new NPOIValue(InfoSheetName, row + 14, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability.Tolerance.BindingString));
                returnData.Add(new NPOIValue(InfoSheetName, row + 15, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability.ErrorStr));
                #endregion

                #region 回程误差
                returnData.Add(new NPOIValue(InfoSheetName, row + 16, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                returnData.Add(new NPOIValue(InfoSheetName, row + 17, col, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                #endregion
            }


            return returnData;
        }



        #endregion Info--CalibrationResultInfo

        #region Info--CalibrationResultData

        /// <summary>
        /// Appends two tables to the info sheet, both starting at row 3: one row per set point in
        /// columns 43 and 44, and a temperature-to-output table in columns 45 and 46. Without
        /// JJG75_2022_TestData, only the base entries are returned.
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> returnData = base.GetInfo_CalibrationResultData();

            JJG75_2022_TestData jJG75_2022_TestData = this.TestData as JJG75_2022_TestData;
            if (jJG75_2022_TestData == null)
                return returnData;

            int row = 3;
            int col = 43;
            //测量每点数据
            for (int i = 0; i < jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                // The loop stops at the first set point that is not an
                // STDSTCSetPointDataFinalResult, so later points are not listed even if they would
                // cast.
                STDSTCSetPointDataFinalResult mainResult = jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                if (mainResult == null)
                {
                    break;
                }
                returnData.Add(new NPOIValue(InfoSheetName, row + i, col, mainResult.CalibrationPoint.BindingSetPoint));
                returnData.Add(new NPOIValue(InfoSheetName, row + i, col + 1, mainResult.AverageString));
            }


            col = 45;
            // The conversion table is written only when IsCertifiedValueComplete holds. Otherwise
            // columns 45 and 46 receive nothing.
            if (jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.IsCertifiedValueComplete)
            {
                STCTechnicalIndicator stcIndicator = new STCTechnicalIndicator();
                stcIndicator.Copper = jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValue;
                stcIndicator.Aluminum = jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValue;
                stcIndicator.Antimony = jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValue;
                stcIndicator.Zinc = jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValue;
                // The converter is built from the four fixed-point certified values (zinc,
                // aluminum, antimony, copper), and the second argument 0.0000001 is passed as
                // given.
                STC_S_Converter coversion = new STC_S_Converter(stcIndicator, 0.0000001);

                // Eleven rows, with i from 0 to 10 inclusive. temp = 100*i + 300 runs from 300 to
                // 1300, so i = 0 gives 300 at row 3 and i = 10 gives 1300 at row 13. Each row
                // pairs the temperature with the value TtoE returns for it.
                for (int i = 0; i <= 10; i++)
                {
                    double temp = 100 * i + 300;
                    double volt = coversion.TtoE(temp);

                    returnData.Add(new NPOIValue(InfoSheetName, row + i, col, temp));
                    returnData.Add(new NPOIValue(InfoSheetName, row + i, col + 1, volt));
                }
            }



            return returnData;
        }



        #endregion Info--CalibrationResultData

        #region Data--TestDataInfo
        /// <summary>
        /// Fills the data sheet's header block. Column 2 rows 2 to 17 hold the fixed-point
        /// certified and allowable values, a, b, c, the last copper point and the stability and
        /// hysteresis figures. Column 6 holds the test-item settings.
        /// </summary>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {

            List<NPOIValue> returnData = base.GetData_TestItemInfo(testDataBase, sheetName);

            JJG75_2022_TestData jJG75_2022_TestData = testDataBase as JJG75_2022_TestData;
            if (jJG75_2022_TestData != null)
            {
                #region 设置点

                returnData.Add(new NPOIValue(sheetName, 2, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.CertifiedValueString));
                returnData.Add(new NPOIValue(sheetName, 3, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Zinc.AllowableValueString));

                returnData.Add(new NPOIValue(sheetName, 4, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.CertifiedValueString));
                returnData.Add(new NPOIValue(sheetName, 5, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Aluminum.AllowableValueString));

                returnData.Add(new NPOIValue(sheetName, 6, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.CertifiedValueString));
                returnData.Add(new NPOIValue(sheetName, 7, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Antimony.AllowableValueString));

                returnData.Add(new NPOIValue(sheetName, 8, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Copper.CertifiedValueString));
                returnData.Add(new NPOIValue(sheetName, 9, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.Copper.AllowableValueString));

                returnData.Add(new NPOIValue(sheetName, 10, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.a));
                returnData.Add(new NPOIValue(sheetName, 11, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.b));
                returnData.Add(new NPOIValue(sheetName, 12, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError.c));

                returnData.Add(new NPOIValue(sheetName, 13, 2, jJG75_2022_TestData.TestItemOfIndicator.LastCopperPointValuestr));

                returnData.Add(new NPOIValue(sheetName, 14, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability.Tolerance.BindingString));
                returnData.Add(new NPOIValue(sheetName, 15, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfStability.ErrorStr));

                returnData.Add(new NPOIValue(sheetName, 16, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError.ErrorStr));
                returnData.Add(new NPOIValue(sheetName, 17, 2, jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError.Tolerance.BindingString));
                #endregion

                #region 测试项
                returnData.Add(new NPOIValue(sheetName, 2, 6, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfAppearanceCheck)));
                returnData.Add(new NPOIValue(sheetName, 4, 6, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfReadingError)));
                // Row 5 of column 6 takes the data-difference item, whereas the info sheet's
                // matching setting rows take the stability item.
                returnData.Add(new NPOIValue(sheetName, 5, 6, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfDataDifference)));
                returnData.Add(new NPOIValue(sheetName, 6, 6, GetCalItemSettingTxt(jJG75_2022_TestData.TestItemOfIndicator.TestItemOfHysteresisError)));
                #endregion
            }

            return returnData;
        }
        #endregion

        #region Data--TestData

        /// <summary>
        /// Writes the per-set-point results, each round-trip group's raw readings, the largest
        /// uncertainty and the indexing-point table to one data sheet. Each set point i owns an
        /// eight-column block starting at column 5 + 8*i, so i = 0 uses column 5 and i = 1 uses
        /// column 13.
        /// </summary>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> returnData = base.GetData_TestDataInfo(testDataBase, sheetName);

            JJG75_2022_TestData jJG75_2022_TestData = testDataBase as JJG75_2022_TestData;
            if (jJG75_2022_TestData == null)
                return returnData;

            // -1 means no set point with an uncertainty has been seen yet. The first such point is
            // taken, and a later point replaces it only if its uncertainty value is strictly
            // greater. For values 0.3, 0.5 and 0.5 the index ends at 1, so ties keep the earliest
            // point.
            int maxUncertaintyIndex = -1;
            for (int i = 0; i < jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas.Count; i++)
            {
                STDSTCSetPointDataFinalResult mainResult = jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[i] as STDSTCSetPointDataFinalResult;
                if (mainResult == null)
                {
                    // Stops at the first entry that is not an STDSTCSetPointDataFinalResult. That
                    // point and all later ones get no columns, and they take no part in the
                    // maximum-uncertainty search.
                    break;
                }
                // Summary rows for the block: set point at row 28, average at 31, tolerances and
                // measured values at 32 to 36, uncertainty at 38 to 40 and conclusion at 41.
                int row = 31;
                int col = 5 + 8 * i;
                if (i == 0)
                    returnData.Add(new NPOIValue(sheetName, row - 5, 7, mainResult.TemperatureSetPoint.Unit));//标准值单位
                returnData.Add(new NPOIValue(sheetName, row - 3, col, mainResult.CalibrationPoint.BindingSetPoint));//标准值
                returnData.Add(new NPOIValue(sheetName, row, col, mainResult.AverageString));//平均值
                returnData.Add(new NPOIValue(sheetName, row + 1, col, mainResult.ToleranceOfMaxReadingError.BindingString));//最大允差（读数误差）
                returnData.Add(new NPOIValue(sheetName, row + 2, col, mainResult.ToleranceOfDifference.BindingString));//最大允差（示值差）
                returnData.Add(new NPOIValue(sheetName, row + 3, col, mainResult.DifferenceString));//实测示值差
                returnData.Add(new NPOIValue(sheetName, row + 4, col, mainResult.ToleranceOfHysteresisError.BindingString));//最大允差（回程误差）
                returnData.Add(new NPOIValue(sheetName, row + 5, col, mainResult.HysteresisErrorStr));//实测回程误差
                // A Passed value of null counts as not passed, just like false. Only an explicit
                // true gives Pass.
                CalibrationRecordTestItemStatus status =
                    (mainResult.Passed != null && mainResult.Passed.Value==true) ?
                    CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                returnData.Add(new NPOIValue(sheetName, row + 10, col, GetCalItemSettingTxt(status, "Conclusion", true)));

                // Uncertainty cells and the maximum-uncertainty search are skipped for points
                // without an uncertainty, so those rows stay blank in that block.
                if (mainResult.Uncertainty != null)
                {
                    returnData.Add(new NPOIValue(sheetName, row + 7, col, mainResult.UncertaintyString));//不确定度
                    returnData.Add(new NPOIValue(sheetName, row + 7, col + 1, mainResult.Uncertainty.Uncertainty.Unit));//不确定度
                    returnData.Add(new NPOIValue(sheetName, row + 8, col, mainResult.Uncertainty.K));//包含因子
                    // The combined text has the form "U=" + value + unit + " , k=" + factor, built
                    // from the same strings written separately in rows 38 and 39.
                    returnData.Add(new NPOIValue(sheetName, row + 9, col, "U=" + mainResult.UncertaintyString + mainResult.Uncertainty.Uncertainty.Unit.ToString() + " , k=" + mainResult.Uncertainty.K.ToString()));//扩展不确定度

                    if (maxUncertaintyIndex == -1)
                    {
                        maxUncertaintyIndex = i;
                    }
                    else if (jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Value < mainResult.Uncertainty.Uncertainty.Value)
                        maxUncertaintyIndex = i;
                }

                // The unit cells go one column right of the values, at rows 31 to 36. col is
                // reassigned inside the group loop, so this increment affects only these unit
                // cells.
                col++;
                returnData.Add(new NPOIValue(sheetName, row, col, (mainResult.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));//平均值单位
                returnData.Add(new NPOIValue(sheetName, row + 1, col, mainResult.MaxDifferenceUnitStr));//单位
                returnData.Add(new NPOIValue(sheetName, row + 2, col, mainResult.MaxDifferenceUnitStr));//单位
                returnData.Add(new NPOIValue(sheetName, row + 3, col, mainResult.MaxDifferenceUnitStr));//单位
                returnData.Add(new NPOIValue(sheetName, row + 4, col, mainResult.MaxHysteresisErrorUnitStr));//单位
                returnData.Add(new NPOIValue(sheetName, row + 5, col, mainResult.MaxHysteresisErrorUnitStr));//单位

                for (int j = 0; j < mainResult.RoundTripSetPointData.Count; j++)
                {
                    STDSTCRoundTripSetPointData childResult = mainResult.RoundTripSetPointData[j] as STDSTCRoundTripSetPointData;
                    if (childResult == null)
                    {
                        break;
                    }
                    // Set before both helper calls so that the rising and falling parameter
                    // strings of this group carry this group's binding.
                    GroupBinding = childResult.GroupBindingString;
                    // Each round-trip group j takes a 110-row band: j = 0 starts at row 62 and j =
                    // 1 at row 172. The helper writes up to 87 rows below the start and the group
                    // header sits 8 rows above it, so the bands do not overlap.
                    row = 62 + 110 * j;
                    col = 5 + 8 * i;
                    if (i == 0)
                        returnData.Add(new NPOIValue(sheetName, row - 8, 7, childResult.TemperatureSetPoint.Unit));//标准值单位
                    returnData.Add(new NPOIValue(sheetName, row - 6, col, childResult.CalibrationPoint.BindingSetPoint));//标准值
                    GetData_TestDataSinglePointInfo(returnData, childResult.AscSetPointData, sheetName, row, col);//升温
                    // Rising readings use the block's first four columns and falling readings the
                    // next four, which is why each set point block is 8 columns wide.
                    GetData_TestDataSinglePointInfo(returnData, childResult.DescSetPointData, sheetName, row, col + 4);//降温

                    // row becomes the start of the helper's parameter block (62 + 47 = 109 for j =
                    // 0). The cells below land at offsets 15 to 17, which the helper leaves free,
                    // so for j = 0 they are rows 124 to 126.
                    row = row + 47;
                    returnData.Add(new NPOIValue(sheetName, 15 + row, col, childResult.ToleranceOfMaxReadingError.BindingString));//最大允差（读数误差）
                    returnData.Add(new NPOIValue(sheetName, 15 + row, col + 2, jJG75_2022_TestData.DUTOutputSingalUnitString));//单位
                    returnData.Add(new NPOIValue(sheetName, 16 + row, col, childResult.ToleranceOfHysteresisError.BindingString));//最大回程误差
                    returnData.Add(new NPOIValue(sheetName, 16 + row, col + 2, jJG75_2022_TestData.DUTOutputSingalUnitString));//单位
                    returnData.Add(new NPOIValue(sheetName, 17 + row, col, childResult.HysteresisErrorStr));//实测回程误差
                    returnData.Add(new NPOIValue(sheetName, 17 + row, col + 2, jJG75_2022_TestData.DUTOutputSingalUnitString));//单位
                }

            }
            // Written once, after the loop, at rows 18 and 19 of columns 2 and 3, from the point
            // found to have the largest uncertainty. It is skipped when no point has an
            // uncertainty.
            if (maxUncertaintyIndex != -1)
            {
                returnData.Add(new NPOIValue(sheetName, 18, 2, jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].UncertaintyString));
                returnData.Add(new NPOIValue(sheetName, 18, 3, jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.Uncertainty.Unit));
                returnData.Add(new NPOIValue(sheetName, 19, 2, jJG75_2022_TestData.TestItemOfIndicator.SetPointDatas[maxUncertaintyIndex].Uncertainty.K));
            }


            // The count check matters because the header cells read element 0. Headers go to row 1
            // of columns 17 to 19, and each indexing point i fills row 2 + i.
            if (jJG75_2022_TestData.IndexingPoints != null && jJG75_2022_TestData.IndexingPoints.Count > 0)
            {
                //单位
                returnData.Add(new NPOIValue(sheetName, 1, 17, jJG75_2022_TestData.IndexingPoints[0].Unit));
                returnData.Add(new NPOIValue(sheetName, 1, 18, jJG75_2022_TestData.IndexingPoints[0].EUnit));
                returnData.Add(new NPOIValue(sheetName, 1, 19, jJG75_2022_TestData.IndexingPoints[0].Unit));
                //各定点数据
                for (int i = 0; i < jJG75_2022_TestData.IndexingPoints.Count; i++)
                {
                    returnData.Add(new NPOIValue(sheetName, 2 + i, 17, jJG75_2022_TestData.IndexingPoints[i].SetPoint));
                    returnData.Add(new NPOIValue(sheetName, 2 + i, 18, jJG75_2022_TestData.IndexingPoints[i].BindingString));
                    returnData.Add(new NPOIValue(sheetName, 2 + i, 19, jJG75_2022_TestData.IndexingPoints[i].CorrectionValueString));
                }
            }
            return returnData;


        }

        /// <summary>
        /// Writes one direction of a round-trip group into four columns from startColumn. The
        /// unit-under-test readings and averages come first, then the reference readings and
        /// averages, then a parameter block 47 rows below startRow. It returns the same list it was
        /// given, after appending to it, and returns it unchanged when sPBase is not an
        /// STDSTCSetPointData.
        /// </summary>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, TemperatureIndicatorSetPointDataBase sPBase, string sheetName, int startRow, int startColumn)
        {
            STDSTCSetPointData sP = sPBase as STDSTCSetPointData;
            if (sP == null)
                return data;

            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.RefDataUnitString));//标准值单位
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 1, (sP.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));//电势单位
            data.Add(new NPOIValue(sheetName, startRow, startColumn + 3, sP.TemperatureSetPoint.Unit));//冷端温度单位

            // Readings start one row below the unit header, and their averages sit at startRow +
            // 21, so up to 20 readings fit without overwriting the average row. UUTElectricityData
            // and CoolEndUUTTemperatureData are indexed by UUTData's index, so they must be at
            // least as long.
            for (int i = 0; i < sP.UUTData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 0, sP.UUTData[i].BindingString));//示值
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 1, sP.UUTElectricityData[i].BindingString));//电势
                data.Add(new NPOIValue(sheetName, startRow + 1 + i, startColumn + 3, sP.CoolEndUUTTemperatureData[i].BindingString));//冷端温度
            }
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 0, sP.UUTAverageString));//示值平均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 1, sP.UUTElectricityAverageString));//示值电势平均值
            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn + 3, sP.CoolEndUUTTemperatureString));//冷端温度平均值


            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 0, sP.RefDataUnitString));//标准值单位
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 1, sP.TemperatureSetPoint.Unit));//标准温度单位
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 2, sP.Reference?.ElectricUnitString));//标准电势单位
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn + 3, sP.TemperatureSetPoint.Unit));//标准冷端温度单位
            // Reference headers are at startRow + 24 and readings from startRow + 25, with
            // averages at startRow + 45, which again leaves room for 20 rows. The three parallel
            // reference lists must be at least as long as RefData.
            for (int i = 0; i < sP.RefData.Count; i++)
            {
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 0, sP.RefData[i].BindingString));//标准值
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 1, sP.RefTemperatureData[i].BindingString));//标准温度
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 2, sP.RefElectricityData[i].BindingString));//标准电势
                data.Add(new NPOIValue(sheetName, startRow + 25 + i, startColumn + 3, sP.CoolEndRefTemperatureData[i].BindingString));//标准冷端温度
            }
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 0, sP.RefAverageString));//标准值平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 1, sP.RefTemperatureAverageString));//标准温度平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 2, sP.RefElectricityAverageString));//标准电势平均值
            data.Add(new NPOIValue(sheetName, startRow + 45, startColumn + 3, sP.CoolEndRefTemperatureString));//标准冷端温度平均值


            // Moves to the parameter block. For a caller start row of 62, this puts the reference
            // device name at row 109.
            startRow = startRow + 47;
            //标准设备
            data.Add(new NPOIValue(sheetName, startRow, startColumn, sP.Reference?.DeviceName));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn, sP.NominalRefEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 1, startColumn + 2, sP.NominalRefEValueUnitString));
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn, sP.RefDCValueString));
            // The unit ratio is written as "{nominal unit}/{set point unit}", but only when the
            // nominal reference value string is present. Otherwise the cell is empty rather than
            // showing a bare slash.
            data.Add(new NPOIValue(sheetName, startRow + 2, startColumn + 2, string.IsNullOrEmpty(sP.NominalRefEValueString) ? string.Empty : string.Format("{0}/{1}", sP.NominalRefEValueUnitString, sP.TemperatureSetPoint.Unit)));
            data.Add(new NPOIValue(sheetName, startRow + 3, startColumn, sP.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, startRow + 4, startColumn, sP.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, startRow + 5, startColumn, sP.Reference?.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 6, startColumn, sP.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, startRow + 7, startColumn, sP.Reference?.DueDate));

            // An absent second reference writes an empty string here, while the later EReference
            // rows write null through the null-conditional operator.
            data.Add(new NPOIValue(sheetName, startRow + 8, startColumn, sP.EReference == null ? "" : sP.EReference.DeviceNo));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn, sP.RealTemperatureString));
            data.Add(new NPOIValue(sheetName, startRow + 9, startColumn + 2, sP.TemperatureSetPoint.Unit));

            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn, sP.RealTemperatureDeviationString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 1, sP.RealTemperatureCorrectionValueString));
            data.Add(new NPOIValue(sheetName, startRow + 10, startColumn + 2, sP.TemperatureSetPoint.Unit));



            data.Add(new NPOIValue(sheetName, startRow + 11, startColumn, sP.NominalUUTEValueString));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn, sP.DeltaString_e));
            data.Add(new NPOIValue(sheetName, startRow + 12, startColumn + 2, (sP.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));



            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn, sP.eString));
            data.Add(new NPOIValue(sheetName, startRow + 14, startColumn + 2, (sP.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));

            // A reference of type TC reports the correction from its second reference. Every other
            // reference type reports RefCorrectionValue.
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn, sP.ReferenceType == TSetPointReferenceType.TC ? sP.ERefCorrectionValue : sP.RefCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 18, startColumn + 2, sP.RefDataUnitString));

            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn, sP.EUUTCorrectionValue));
            data.Add(new NPOIValue(sheetName, startRow + 19, startColumn + 2, (sP.TestData as DomainModel.Calibration.TestData.Temperatures.TemperatureTestData).DUTOutputSingalUnitString));




            // The variable holds CalRecord.UUTInfo cast to STDSTCInfo, not the test data. It is
            // read below without a null check, so this helper requires the record's UUTInfo to be
            // an STDSTCInfo.
            var jJG75_2022_TestData = CalRecord.UUTInfo as STDSTCInfo;
            // The technical indicator is null when there is no reference or when its indicator is
            // not an STCTechnicalIndicator. In that case the string below stops after three
            // segments instead of eleven.
            var stcIndicator = sP.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            string UUTInfo = string.Empty;
            // Builds one cell of "┊"-terminated segments: set point value, GroupBinding,
            // electrical resolution, then the indicator's digits, uncertainty, k and the four
            // fixed-point values. Every segment, including the last, ends with the separator.
            UUTInfo += sP.TemperatureSetPoint.Value.ToString() + "┊";
            UUTInfo += GroupBinding + "┊";
            UUTInfo += jJG75_2022_TestData.ElectricalResolution.ToString() + "┊";
            if (stcIndicator!=null)
            {
                UUTInfo += stcIndicator.DecimalDigits.ToString() + "┊";
                UUTInfo += stcIndicator.TDecimalDigits.ToString() + "┊";
                // Empty or missing uncertainty and k strings become "0.000", so the positions of
                // later segments stay fixed.
                UUTInfo += ReturnZero(stcIndicator.Uncertainty) + "┊";
                UUTInfo += ReturnZero(stcIndicator.KofUncertainty.ToString()) + "┊";
                UUTInfo += stcIndicator.Zinc + "┊";
                UUTInfo += stcIndicator.Aluminum + "┊";
                UUTInfo += stcIndicator.Antimony + "┊";
                UUTInfo += stcIndicator.Copper + "┊";
            }

            data.Add(new NPOIValue(sheetName, startRow + 20, startColumn, UUTInfo));//UUT参数

            data.Add(new NPOIValue(sheetName, startRow + 21, startColumn, sP.Reference?.LabDeviceNo));//标准热电阻编号
            data.Add(new NPOIValue(sheetName, startRow + 22, startColumn, sP.Reference?.Model));//标准热电阻型号
            data.Add(new NPOIValue(sheetName, startRow + 23, startColumn, sP.Reference?.CalDate));//标准热电阻示值校准日期
            data.Add(new NPOIValue(sheetName, startRow + 24, startColumn, sP.Reference?.Reserve2));//标准电测原因
            data.Add(new NPOIValue(sheetName, startRow + 25, startColumn, sP.Reference?.Manufacturer));//标准热电阻生产厂
            data.Add(new NPOIValue(sheetName, startRow + 26, startColumn, sP.Reference?.ManufactureDate));//标准热电阻出厂日期
            data.Add(new NPOIValue(sheetName, startRow + 27, startColumn, sP.Reference?.Multimeter_Accuracy));//标准热电阻数字多用表级别
            data.Add(new NPOIValue(sheetName, startRow + 28, startColumn, sP.Reference?.Multimeter_Range));//标准热电阻数字多用表量程

            data.Add(new NPOIValue(sheetName, startRow + 29, startColumn, sP.EReference?.DeviceName));//标准热电偶名称
            data.Add(new NPOIValue(sheetName, startRow + 30, startColumn, sP.EReference?.LabDeviceNo));//标准热电偶编号
            data.Add(new NPOIValue(sheetName, startRow + 31, startColumn, sP.EReference?.Model));//标准热电偶型号
            data.Add(new NPOIValue(sheetName, startRow + 32, startColumn, sP.EReference?.CertNo));//标准热电偶证书编号
            data.Add(new NPOIValue(sheetName, startRow + 33, startColumn, sP.EReference?.CalDate));//标准热电偶示值校准日期
            data.Add(new NPOIValue(sheetName, startRow + 34, startColumn, sP.EReference?.DueDate));//标准热电偶复检日期
            data.Add(new NPOIValue(sheetName, startRow + 35, startColumn, sP.EReference?.Reserve2));//标准电测原因
            data.Add(new NPOIValue(sheetName, startRow + 36, startColumn, sP.EReference?.Manufacturer));//标准热电偶生产厂
            data.Add(new NPOIValue(sheetName, startRow + 37, startColumn, sP.EReference?.ManufactureDate));//标准热电偶出厂日期
            data.Add(new NPOIValue(sheetName, startRow + 38, startColumn, sP.EReference?.Multimeter_Accuracy));//标准热电偶数字多用表级别
            data.Add(new NPOIValue(sheetName, startRow + 39, startColumn, sP.EReference?.Multimeter_Range));//标准热电偶数字多用表量程
            // Start date, finish date and elapsed time share row startRow + 40 across three
            // columns. Each becomes null when it has no value.
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn, sP.StartTestDate?.ToString()));//开始测试日期
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 1, sP.FinishTestDate?.ToString()));//结束测试日期
            data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 2, sP.TestElapsedTime?.ToString()));//测试耗时

            return data;
        }

        /// <summary>
        /// Maps null or an empty string to "0.000" and returns every other string unchanged,
        /// including strings made only of whitespace.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
            {
                return "0.000";
            }
            else
            {
                return value;
            }
        }
        #endregion
    }
}
