/*
 * Builds the cell writes that fill a spreadsheet certificate template for a temperature and
 * humidity chamber calibration, as lists of NPOIValue entries that each carry a sheet name, a row,
 * a column and a value. Equipment limits and profile settings go to the info sheet, followed by
 * per-item pass states, notes and error strings. Per-sheet writers then add the item summary and,
 * for each set point, a fixed-size block of raw samples, row and column extremes, sensor details
 * and reference-standard details. The result and data writers start from the base class list and
 * append to it, so base entries come first. Each method reads shared base state such as CalRecord,
 * TestData, Certificate and InfoSheetName. A method adds nothing of its own when its input is not
 * of the JJF1101 types it casts to.
 */
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.Wpf.Business.ExportData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.SpreadSheet;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// JJF1101-2003《环境试验设备温度、湿度校准规范》
    /// </summary>
    public class JJF1101_2003_ExportData : SpaceExportDataBase
    {
        #region GetInfo_UUTInfo_UUTIndexInfo

        /// <summary>
        /// 获取待校设备的技术指标信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // The list stays empty, and is returned empty, when the record's UUT info is not a
            // SpaceTemperatureFieldUUTInfo.
            var list = new List<NPOIValue>();

             //设备信息
            var _uutInfo = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
            // The `as` cast turns both a missing UUT info and a UUT info of another type into
            // null, so this one check covers both cases. The nested objects read below
            // (SubUUTType, the ranges and the tolerance groups) are not checked, so they must all
            // be set.
            if (_uutInfo != null)
            {
                #region 校准规范中规定的基本计量要求
                //容积
                list.Add(new NPOIValue(InfoSheetName, 3, 3, _uutInfo.SubUUTType.Name));
				//温度测量范围
				list.Add(new NPOIValue(InfoSheetName, 5, 3, _uutInfo.TemperatureMeasureRange.ToString()));
				// The unit's display text gets its own cell at row 7, apart from the range text at
				// row 5, so the template can show or reuse it separately.
				list.Add(new NPOIValue(InfoSheetName, 7, 3, _uutInfo.TemperatureMeasureRange.Unit.Display));
				//湿度测量范围
				list.Add(new NPOIValue(InfoSheetName, 9, 3, _uutInfo.HumidityRangeString));

                //温度测量范围最大允许误差
                list.Add(new NPOIValue(InfoSheetName, 11, 3, _uutInfo.TemperatureTolerances.TemperatureTolerance.ToString()));
                //温度测量范围均匀度
                list.Add(new NPOIValue(InfoSheetName, 13, 3, _uutInfo.TemperatureTolerances.TemperatureToleranceOfUniformity.ToString()));
				//温度测量范围波动度
				list.Add(new NPOIValue(InfoSheetName, 15, 3, _uutInfo.TemperatureTolerances.TemperatureToleranceOfStability.ToString()));

                //湿度测量范围最大允许误差
                list.Add(new NPOIValue(InfoSheetName, 17, 3, _uutInfo.HumidityTolerances.HumidityTolerance.ToString()));
                //湿度测量范围均匀度
                list.Add(new NPOIValue(InfoSheetName, 19, 3, _uutInfo.HumidityTolerances.HumidityToleranceOfUniformity.ToString()));
                //湿度测量范围波动度
                list.Add(new NPOIValue(InfoSheetName, 21, 3, _uutInfo.HumidityTolerances.HumidityToleranceOfStability.ToString()));
                #endregion

                #region 备注信息
                // Temperature limits go to rows 23 and 25, humidity limits to rows 27 and 29.
                list.Add(new NPOIValue(InfoSheetName, 23, 3, _uutInfo.TemperatureMeasureRange.Upper.Value));
				// The bounds are written from Upper.Value and Lower.Value rather than through the
				// range's ToString, so these cells get the bare bound values.
				list.Add(new NPOIValue(InfoSheetName, 25, 3, _uutInfo.TemperatureMeasureRange.Lower.Value));

                // Humidity bounds come from separate HumidityRangeUpper and HumidityRangeLower
                // properties instead of a range object, and they match the combined
                // HumidityRangeString written at row 9.
                list.Add(new NPOIValue(InfoSheetName, 27, 3, _uutInfo.HumidityRangeUpper));
                list.Add(new NPOIValue(InfoSheetName, 29, 3, _uutInfo.HumidityRangeLower));
			    #endregion
            }

            // All entries target column 3 of the info sheet at odd rows 3 to 29, so template cells
            // in between are left alone.
            return list;
        }

        #endregion

        #region GetInfo_CalibrationInfo_ConfigInfo

        /// <summary>
        /// 获取设备校准过程配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            // The profile settings go to column 15 of the info sheet. Most rows step by two, but
            // the two center points sit on adjacent rows 11 and 12.
            var list = new List<NPOIValue>();
            // This method reads the base TestData property, not CalRecord, so it works only when
            // that property holds a JJF1101_2003_TestData.
            var _testdata = TestData as JJF1101_2003_TestData;
            if (_testdata != null)
            {
                // The profile is not null-checked after the cast, so the writes below depend on a
                // TempFieldCalibrationProfile being present.
                var profile = _testdata.Profile as TempFieldCalibrationProfile;
                #region 校准温度点和温度设定点
                //温度单位
                list.Add(new NPOIValue(InfoSheetName, 3, 15, (_testdata.UUTInfo as SpaceTemperatureFieldUUTInfo).TemperatureMeasureRange.Unit.Display));
                //湿度单位
                list.Add(new NPOIValue(InfoSheetName, 5, 15, "%RH"));
                //循环次数
                list.Add(new NPOIValue(InfoSheetName, 7, 15, profile.Cycles));

				//采样时间间隔
				list.Add(new NPOIValue(InfoSheetName, 9, 15,profile.Interval));

                //温度校准中心点
                list.Add(new NPOIValue(InfoSheetName, 11, 15, profile.TemperatureCenterPoint));
                //湿度校准中心点
                list.Add(new NPOIValue(InfoSheetName, 12, 15, profile.HumidityCenterPoint));

                // These two counts count the points flagged for temperature collection and for
                // humidity collection, and a point can be counted in both. For example, 9 points
                // that all collect temperature and 3 of which also collect humidity give "9" at
                // row 15 and "3" at row 17. Both counts are written as strings.
                list.Add(new NPOIValue(InfoSheetName, 15, 15, profile.Points.Where(t => (t as TempFieldCalibrationPointInfo).IsCollectTemperatureData).Count().ToString()));
                list.Add(new NPOIValue(InfoSheetName, 17, 15, profile.Points.Where(t => (t as TempFieldCalibrationPointInfo).IsCollectHumidityData).Count().ToString()));

                //前
				list.Add(new NPOIValue(InfoSheetName, 19, 15, profile.Front));
                //后
                list.Add(new NPOIValue(InfoSheetName, 21, 15, profile.Behind));
                //左
                list.Add(new NPOIValue(InfoSheetName, 23, 15, profile.Left));
                //右
                list.Add(new NPOIValue(InfoSheetName, 25, 15, profile.Right));
				//上
				list.Add(new NPOIValue(InfoSheetName, 27, 15, profile.Top));
				//下
				list.Add(new NPOIValue(InfoSheetName, 29, 15, profile.Bottom));
                #endregion

                #region 校准点位置配置信息备注
                // The location remarks go to row 2, column 51 for temperature and column 52 for
                // humidity, both offset from 49.
                int tstartRow = 2;
                int startCol = 49;
                if (_testdata.TemperaturePointTags != null && _testdata.TemperaturePointTags.Count > 0)
                {
                    // The tags are joined with the Chinese enumeration comma. Tags A, B and C give
                    // "在A、B、C点处测量温度。". When the tag list is null or empty, nothing is written and
                    // the template cell keeps its content.
                    string groups = string.Format("在{0}点处测量温度。", string.Join("、", _testdata.TemperaturePointTags));
                    list.Add(new NPOIValue(InfoSheetName, tstartRow, startCol + 2, groups));
                }
                // Humidity tags follow the same rule in the next column, and each remark is
                // written independently of the other.
                if(_testdata.HumidityPointTags!=null&&_testdata.HumidityPointTags.Count>0)
                {
                    var groups = string.Format("在{0}点处测量湿度。", string.Join("、",_testdata.HumidityPointTags));
                    list.Add(new NPOIValue(InfoSheetName,tstartRow, startCol + 3, groups));
                }
                #endregion
            }

            return list;
        }

        #endregion

        #region GetInfo_CalibrationResultInfo

        /// <summary>
        /// 获取校准结果
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // The base result entries come first, and the JJF1101-specific cells are appended
            // after them.
            var list = base.GetInfo_CalibrationResultInfo();

            // When TestData is not JJF1101 data, only the base list is returned.
            var _testdata = TestData as JJF1101_2003_TestData;
            if (_testdata != null)
            {
                #region 项目检查结果
                // Pass states fill column 39 at rows 5 to 23 in steps of two. Rows 5 to 11 hold
                // temperature overall, deviation, uniformity and stability; rows 13 to 19 hold the
                // same four for humidity; row 21 holds the alternating item and row 23 the
                // conclusion.
                int startRow = 5;
                int startCol = 39;
                list.Add(new NPOIValue(InfoSheetName, startRow, startCol, _testdata.TestItemOfTemperature.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 2, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 4, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 6, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.TestItemStatus.GetExportString()));

                list.Add(new NPOIValue(InfoSheetName, startRow + 8, startCol, _testdata.TestItemOfHumidity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 10, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 12, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 14, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(InfoSheetName, startRow + 16, startCol, _testdata.TestItemOfAlternating.TestItemStatus.GetExportString()));
                // The conclusion is not taken from the test data. It is looked up from
                // Certificate.CertResult by the "Conclusion" key.
                list.Add(new NPOIValue(InfoSheetName, startRow + 18, startCol, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true)));

                // The notes go one column to the right, column 40, on the same rows as their
                // states. The conclusion row 23 gets no note.
                startCol += 1;

                list.Add(new NPOIValue(InfoSheetName, startRow, startCol, _testdata.TestItemOfTemperature.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 2, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 4, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 6, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 8, startCol, _testdata.TestItemOfHumidity.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 10, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 12, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 14, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.Note));
                list.Add(new NPOIValue(InfoSheetName, startRow + 16, startCol, _testdata.TestItemOfAlternating.Note));
                #endregion

                #region 项目检查结果
                // Error strings go to column 44 at rows 3 to 13. There are six sub-items only; the
                // overall items and the alternating item have no error string here.
                startRow = 3;
                startCol = 44;
                list.Add(new NPOIValue(InfoSheetName, startRow, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, startRow + 2, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, startRow + 4, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, startRow + 6, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, startRow + 8, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.ErrorStr));
                list.Add(new NPOIValue(InfoSheetName, startRow + 10, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.ErrorStr));
                #endregion
            }
            return list;
        }

        #endregion

        #region GetData_TestItemInfo

        /// <summary>
        /// 获取检定项目
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Unlike the info-sheet methods, this one writes to the sheet it is given and reads
            // the test data passed in, not the TestData property, so it can be run for any data
            // object and sheet pair.
            var list = base.GetData_TestItemInfo(testDataBase,sheetName);

            var _testdata = testDataBase as JJF1101_2003_TestData;
            if (_testdata != null)
            {
                #region 项目检查结果
                // Column 2 alternates each sub-item's error string with its tolerance text on the
                // row below. Temperature deviation takes rows 2 and 3, and so on, down to humidity
                // stability at rows 12 and 13.
                int startRow = 2;
                int startCol = 2;
                list.Add(new NPOIValue(sheetName, startRow, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.ErrorStr));
                list.Add(new NPOIValue(sheetName, startRow + 1, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, startRow + 2, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.ErrorStr));
                list.Add(new NPOIValue(sheetName, startRow + 3, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, startRow + 4, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.ErrorStr));
				list.Add(new NPOIValue(sheetName, startRow + 5, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, startRow + 6, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.ErrorStr));
                list.Add(new NPOIValue(sheetName, startRow + 7, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, startRow + 8, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.ErrorStr));
                list.Add(new NPOIValue(sheetName, startRow + 9, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.Tolerance.BindingString));

                list.Add(new NPOIValue(sheetName, startRow + 10, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.ErrorStr));
                list.Add(new NPOIValue(sheetName, startRow + 11, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.Tolerance.BindingString));
                #endregion

                #region 项目检查结果
                // The states fill column 6 at rows 2 to 9, one row each: temperature overall and
                // its three sub-items, then humidity overall and its three sub-items. The
                // alternating item is not written on this sheet.
                startRow = 2;
                startCol = 6;
                list.Add(new NPOIValue(sheetName, startRow, startCol, _testdata.TestItemOfTemperature.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 1, startCol, _testdata.TestItemOfTemperature.TestItemOfDeviation.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 2, startCol, _testdata.TestItemOfTemperature.TestItemOfUniformity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 3, startCol, _testdata.TestItemOfTemperature.TestItemOfStability.TestItemStatus.GetExportString()));

                list.Add(new NPOIValue(sheetName, startRow + 4, startCol, _testdata.TestItemOfHumidity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 5, startCol, _testdata.TestItemOfHumidity.TestItemOfDeviation.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 6, startCol, _testdata.TestItemOfHumidity.TestItemOfUniformity.TestItemStatus.GetExportString()));
                list.Add(new NPOIValue(sheetName, startRow + 7, startCol, _testdata.TestItemOfHumidity.TestItemOfStability.TestItemStatus.GetExportString()));
				#endregion

				// The non-pass text sits at row 2, column 8, beside the state column and on the
				// first state row.
				list.Add(new NPOIValue(sheetName, 2, 8, _testdata.NoPassContent));
            }

            return list;
        }

        #endregion
    
        #region GetData_TestDataInfo

        /// <summary>
        /// 获取检定数据
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // The per-set-point cells are added after the base data entries in the same list.
            var list = base.GetData_TestDataInfo(testDataBase, sheetName);

            var _testdata = testDataBase as JJF1101_2003_TestData;
            if (_testdata == null)
                return list;

            // Each set point gets a summary strip that is eight columns wide. Point 0 starts at
            // column 5, point 1 at column 13 and point 2 at column 21.
            for (int pointId = 0; pointId < _testdata.SetPointDatas.Count(); pointId++)
            {
                // The set point is cast without a check, so every entry in SetPointDatas must be a
                // JJF1101_2003SetPointFinalResult for the reads below to work.
                var setPointResult = _testdata.SetPointDatas[pointId] as JJF1101_2003SetPointFinalResult;
                int startRow = 31;
                int startCol = 5 + pointId * 8;
                // The shared unit is written once at row 26, column 7, and is taken from the first
                // set point only.
                if (pointId == 0)list.Add(new NPOIValue(sheetName, 26, 7, setPointResult.CalibrationSetPoint.Unit));
                // Both set points go on row 28: temperature at the strip's first column and
                // humidity five columns to the right.
                list.Add(new NPOIValue(sheetName, startRow - 3, startCol, setPointResult.TemperatureSetPoint.ToString()));
                list.Add(new NPOIValue(sheetName, startRow - 3, startCol + 5, setPointResult.HumiditySetPoint.ToString()));
                // Temperature deviation, uniformity and stability fill rows 31 to 33, each value
                // followed by the unit in the next column. When the temperature item is unchecked,
                // these cells keep their template content.
                if (_testdata.TestItemOfTemperature.IsCheck)
                {
                    list.Add(new NPOIValue(sheetName, startRow, startCol, setPointResult.TestItemOfTemperature.TestItemOfDeviation.Error));
                    list.Add(new NPOIValue(sheetName, startRow, startCol+1, setPointResult.CalibrationSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, startRow+1, startCol, setPointResult.TestItemOfTemperature.TestItemOfUniformity.Error));
                    list.Add(new NPOIValue(sheetName, startRow+1, startCol+1, setPointResult.CalibrationSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, startRow + 2, startCol, setPointResult.TestItemOfTemperature.TestItemOfStability.Error));
                    list.Add(new NPOIValue(sheetName, startRow + 2, startCol + 1, setPointResult.CalibrationSetPoint.Unit));
                }

                // Humidity results fill rows 34 to 36 in the same way. Their unit cell also reads
                // CalibrationSetPoint.Unit, the same source as the temperature rows.
                if (_testdata.TestItemOfHumidity.IsCheck)
                {
                    list.Add(new NPOIValue(sheetName, startRow + 3, startCol, setPointResult.TestItemOfHumidity.TestItemOfDeviation.Error));
                    list.Add(new NPOIValue(sheetName, startRow + 3, startCol + 1, setPointResult.CalibrationSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, startRow + 4, startCol, setPointResult.TestItemOfHumidity.TestItemOfUniformity.Error));
                    list.Add(new NPOIValue(sheetName, startRow + 4, startCol + 1, setPointResult.CalibrationSetPoint.Unit));
                    list.Add(new NPOIValue(sheetName, startRow + 5, startCol, setPointResult.TestItemOfHumidity.TestItemOfStability.Error));
                    list.Add(new NPOIValue(sheetName, startRow + 5, startCol + 1, setPointResult.CalibrationSetPoint.Unit));
                }

                //从第58行开始，每个点偏移110行
                int newStartRow = 58 + pointId * 110;
                // The detail block starts at column 7. Point 2, for example, starts at row 58 + 2
                // × 110 = 278. The block spans rows startRow−4 to startRow+66, which is 71 rows,
                // so blocks spaced 110 rows apart do not overlap.
                int newStartCol = 5 + 2;
                // The single-point writer appends straight into this list, so its return value is
                // not needed here.
                GetData_TestDataSinglePointInfo(list, setPointResult, sheetName, newStartRow, newStartCol);
            }

            return list;
        }

        /// <summary>
        /// 获取单点的数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="sPBase"></param>
        /// <param name="sheetName"></param>
        /// <param name="startRow"></param>
        /// <param name="startColumn"></param>
        /// <returns></returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, SpaceTemperatureFieldSetPointFinalResultBase sPBase, string sheetName,
                                                                  int startRow, int startColumn)
        {
            // The list is returned unchanged when the result is not a JJF1101 set point result.
            var setPointResult = sPBase as JJF1101_2003SetPointFinalResult;
            if (setPointResult == null)
                return data;

            // The header row sits four rows above the samples. With startColumn 7, the temperature
            // set point goes to column 5, the unit to 7, the humidity set point to 10, the fixed
            // "%Rh" to 12, and the two center point tags to 15 and 20.
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn - 2, setPointResult.TemperatureSetPoint.ToString()));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn, setPointResult.CalibrationSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn + 3, setPointResult.HumiditySetPoint.ToString()));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn + 5, "%Rh"));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn + 8, setPointResult.TemperatureCenterPointTag));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn + 13, setPointResult.HumidityCenterPointTag));

            //温度测量结果
            List<double> valuelist = new List<double>();
            // Temperature positions use the columns startColumn + 2p and humidity positions use
            // the column next to each, so the two readings for position p sit side by side. Each
            // position's tag goes two rows above the first sample.
            for (int p = 0; p < setPointResult.TemperaturePositionPointDatas.Count(); p++)
            {
                data.Add(new NPOIValue(sheetName, startRow - 2, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Tag));

                // Sample t goes to row startRow + t. Because the summary rows begin at startRow +
                // 40, up to 40 samples fit before the average row.
                for (int t = 0; t < setPointResult.TemperaturePositionPointDatas[p].Datas.Count(); t++)
                {
                    // The time column and the row extremes are written only in the first
                    // position's pass. That pass indexes Datas[t] of every position, so each
                    // position needs at least as many samples as position 0.
                    if (p == 0)
                    {
                        //输入时间日期列
                        data.Add(new NPOIValue(sheetName, startRow + t, 0, setPointResult.TemperaturePositionPointDatas[p].Datas[t].CollectionTime));
                        // This takes the maximum and minimum of one sample row across all
                        // positions, skipping NaN. For readings 20.1, NaN and 20.4, the maximum
                        // 20.4 comes from position 2 and the minimum 20.1 from position 0.
                        // FirstOrDefault takes the first position whose value matches, so a tie
                        // goes to the earlier position. That position's BindingString is written
                        // to column 3 for the maximum and column 4 for the minimum.
                        valuelist = setPointResult.TemperaturePositionPointDatas.Where(_t => !double.IsNaN(_t.Datas[t].Value)).Select(_t => _t.Datas[t].Value).ToList();
                        if (valuelist.Count > 0)
                        {
                            data.Add(new NPOIValue(sheetName, startRow + t, 3, setPointResult.TemperaturePositionPointDatas.FirstOrDefault(_t => _t.Datas[t].Value == valuelist.Max()).Datas[t].BindingString));
                            data.Add(new NPOIValue(sheetName, startRow + t, 4, setPointResult.TemperaturePositionPointDatas.FirstOrDefault(_t => _t.Datas[t].Value == valuelist.Min()).Datas[t].BindingString));
                        }
                    }

                    // Each sample is written as its BindingString, the same text used for the
                    // extremes.
                    data.Add(new NPOIValue(sheetName, startRow + t, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Datas[t].BindingString));
                }

                // The summary rows below the samples are the average at +40, the maximum at +41,
                // the minimum at +42 and the correction at +43.
                data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].AverageString));

                // The column extremes use one position's own samples, with NaN dropped, and write
                // the raw Value rather than the BindingString. When a position has no valid
                // sample, its maximum and minimum cells are skipped.
                valuelist = setPointResult.TemperaturePositionPointDatas[p].Datas.Where(t => !double.IsNaN(t.Value)).Select(t => t.Value).ToList();
                if (valuelist.Count > 0)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 41, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Datas.FirstOrDefault(t => t.Value == valuelist.Max()).Value));
                    data.Add(new NPOIValue(sheetName, startRow + 42, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Datas.FirstOrDefault(t => t.Value == valuelist.Min()).Value));
                }

                // The correction string is written even when the maximum and minimum were skipped.
                data.Add(new NPOIValue(sheetName, startRow + 43, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].CorrectionValueString));

                // The probe's details fill rows +58 to +63 of its column. Its accuracy,
                // certificate uncertainty and coverage factor go to rows +64 to +66, but only when
                // a temperature-field probe indicator is found.
                if(setPointResult.TemperaturePositionPointDatas[p].Sensor!=null)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 58, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.DeviceName));
                    data.Add(new NPOIValue(sheetName, startRow + 59, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.DeviceNo));
                    data.Add(new NPOIValue(sheetName, startRow + 60, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.CertNo));
                    data.Add(new NPOIValue(sheetName, startRow + 61, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.Model));
                    data.Add(new NPOIValue(sheetName, startRow + 62, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.Manufacturer));
                    data.Add(new NPOIValue(sheetName, startRow + 63, startColumn + p * 2, setPointResult.TemperaturePositionPointDatas[p].Sensor.DueDate));
                    var t2 = setPointResult.TemperaturePositionPointDatas[p].Sensor.TechnicalIndicatorManager.GetTempFieldProbeIndicator();
                    if (t2 != null)
                    {
                        data.Add(new NPOIValue(sheetName, startRow + 64, startColumn + p * 2, t2.AccuracyString));
                        data.Add(new NPOIValue(sheetName, startRow + 65, startColumn + p * 2, t2.UncertaintyOfCertificate));
                        data.Add(new NPOIValue(sheetName, startRow + 66, startColumn + p * 2, t2.KofUncertainty));
                    }
                }
            }

            //湿度测量结果
            for (int p = 0; p < setPointResult.HumidityPositionPointDatas.Count(); p++)
            {
                // Humidity tags share the temperature tag row, one column to the right of each
                // temperature position.
                data.Add(new NPOIValue(sheetName, startRow - 2, startColumn + p * 2 + 1, setPointResult.HumidityPositionPointDatas[p].Tag));

                for (int t = 0; t < setPointResult.HumidityPositionPointDatas[p].Datas.Count(); t++)
                {
                    if (p == 0)
                    {
                        // The humidity row extremes go to columns 5 and 6, with the same NaN
                        // skipping and first-match tie rule as for temperature. No time column is
                        // written here, because the temperature pass has already filled it.
                        valuelist = setPointResult.HumidityPositionPointDatas.Where(_t => !double.IsNaN(_t.Datas[t].Value)).Select(_t => _t.Datas[t].Value).ToList();
                        if (valuelist.Count > 0)
                        {
                            data.Add(new NPOIValue(sheetName, startRow + t, 5, setPointResult.HumidityPositionPointDatas.FirstOrDefault(_t => _t.Datas[t].Value == valuelist.Max()).Datas[t].BindingString));
                            data.Add(new NPOIValue(sheetName, startRow + t, 6, setPointResult.HumidityPositionPointDatas.FirstOrDefault(_t => _t.Datas[t].Value == valuelist.Min()).Datas[t].BindingString));
                        }
                    }

                    // Humidity samples share the temperature sample rows, so sample t of both
                    // quantities lands on the same row.
                    data.Add(new NPOIValue(sheetName, startRow + t, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Datas[t].BindingString));
                }

                data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].AverageString));

                // The humidity average, maximum, minimum and correction use the same +40 to +43
                // rows, and the maximum and minimum are skipped when no valid sample exists.
                valuelist = setPointResult.HumidityPositionPointDatas[p].Datas.Where(t => !double.IsNaN(t.Value)).Select(t => t.Value).ToList();
                if (valuelist.Count > 0)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 41, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Datas.FirstOrDefault(t => t.Value == valuelist.Max()).Value));
                    data.Add(new NPOIValue(sheetName, startRow + 42, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Datas.FirstOrDefault(t => t.Value == valuelist.Min()).Value));
                }
                data.Add(new NPOIValue(sheetName, startRow + 43, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].CorrectionValueString));


                // Humidity probe details use the same rows +58 to +66 as temperature probes, in
                // the odd columns.
                if (setPointResult.HumidityPositionPointDatas[p].Sensor != null)
                {
                    data.Add(new NPOIValue(sheetName, startRow + 58, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.DeviceName));
                    data.Add(new NPOIValue(sheetName, startRow + 59, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.DeviceNo));
                    data.Add(new NPOIValue(sheetName, startRow + 60, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.CertNo));
                    data.Add(new NPOIValue(sheetName, startRow + 61, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.Model));
                    data.Add(new NPOIValue(sheetName, startRow + 62, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.Manufacturer));
                    data.Add(new NPOIValue(sheetName, startRow + 63, startColumn + 1 + p * 2, setPointResult.HumidityPositionPointDatas[p].Sensor.DueDate));
                    var t2 = setPointResult.HumidityPositionPointDatas[p].Sensor.TechnicalIndicatorManager.GetTempFieldProbeIndicator();
                    if (t2 != null)
                    {
                        data.Add(new NPOIValue(sheetName, startRow + 64, startColumn + 1 + p * 2, t2.AccuracyString));
                        data.Add(new NPOIValue(sheetName, startRow + 65, startColumn + 1 + p * 2, t2.UncertaintyOfCertificate));
                        data.Add(new NPOIValue(sheetName, startRow + 66, startColumn + 1 + p * 2, t2.KofUncertainty));
                    }
                }
            }

            //温度偏差
            data.Add(new NPOIValue(sheetName, startRow + 53, startColumn - 2, setPointResult.TestItemOfTemperature.TestItemOfDeviation.ErrorStr));
            //温度均匀度                                                                       
            data.Add(new NPOIValue(sheetName, startRow + 53, startColumn + 2, setPointResult.TestItemOfTemperature.TestItemOfUniformity.ErrorStr));
            //温度波动度                                                                       
            data.Add(new NPOIValue(sheetName, startRow + 53, startColumn + 6, setPointResult.TestItemOfTemperature.TestItemOfStability.ErrorStr));

            //湿度偏差                                                                          
            data.Add(new NPOIValue(sheetName, startRow + 55, startColumn - 2, setPointResult.TestItemOfHumidity.TestItemOfDeviation.ErrorStr));
            //湿度均匀度                                                                       
            data.Add(new NPOIValue(sheetName, startRow + 55, startColumn + 2, setPointResult.TestItemOfHumidity.TestItemOfUniformity.ErrorStr));
            //湿度波动度                                                                       
            data.Add(new NPOIValue(sheetName, startRow + 55, startColumn + 6, setPointResult.TestItemOfHumidity.TestItemOfStability.ErrorStr));

            // The reference standard's details go to column startColumn − 2, which is left of
            // every position column, at rows +58 to +63. The item error rows +53 and +55 above are
            // written whether or not a reference exists.
            if (setPointResult.EReference != null)
            {
                //标准器信息
                data.Add(new NPOIValue(sheetName, startRow + 58, startColumn - 2, setPointResult.EReference.DeviceName));
                data.Add(new NPOIValue(sheetName, startRow + 59, startColumn - 2, setPointResult.EReference.DeviceNo));
                data.Add(new NPOIValue(sheetName, startRow + 60, startColumn - 2, setPointResult.EReference.CertNo));
                data.Add(new NPOIValue(sheetName, startRow + 61, startColumn - 2, setPointResult.EReference.Model));
                data.Add(new NPOIValue(sheetName, startRow + 62, startColumn - 2, setPointResult.EReference.Manufacturer));
                data.Add(new NPOIValue(sheetName, startRow + 63, startColumn - 2, setPointResult.EReference.DueDate));

                // The reference uses the test-device indicator lookup rather than the probe
                // lookup, and only its measurement indicator is written, at row +64.
                var t = setPointResult.EReference.TechnicalIndicatorManager.GetTempFieldTestDeviceTechnicalIndicator();
                if (t != null)
                    data.Add(new NPOIValue(sheetName, startRow + 64, startColumn - 2, t.MeasureTechnicalIndicator));
            }

            // The list returned is the same one passed in as data, now with this set point's block
            // appended.
            return data;
        }
    
        #endregion
    }
}
