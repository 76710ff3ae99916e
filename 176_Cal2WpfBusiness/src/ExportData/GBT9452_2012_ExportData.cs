/*
 * Builds the spreadsheet cell values for a space-temperature-field calibration record of a thermal
 * treatment furnace under the GBT9452_2012 data types. Each entry is an NPOIValue carrying a sheet
 * name, two integer coordinates and a value. Each override casts the record's UUT info or test
 * data to its concrete type and adds entries only when the cast succeeds; otherwise it returns its
 * list without new entries. The result and data overrides start from the list the base class
 * builds and append to it. GetData_TestDataInfo walks every set point and hands the same list to
 * GetData_TestDataSinglePointInfo, which fills that point's block of readings, statistics and
 * sensor details.
 */
namespace Cal2.Wpf.Business.ExportData
{
    using System.Collections.Generic;
    using System.Linq;

    using Cal2.DomainModel.Calibration.SetPointData;
    using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
    using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
    using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.MetrologyBase;
    using Cal2.SpreadSheet.CertificateTemplate;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.DomainModel.Calibration.TestItem;
    using Cal2.MetrologyBase.TechnicalIndicator;

    using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.DomainModel.Calibration.TestData;
    using Cal2.DomainModel.Calibration.CalibrationPoint;
    using Cal2.SpreadSheet;

    /// <summary>
    /// <see cref="GBT9452_2012_ExportData"/>
    /// </summary>
    public class GBT9452_2012_ExportData : SpaceExportDataBase
    {
        #region 模板信息Ｉｎｆｏ表内容填充
        #region 被测对象信息
        /// <summary>
        /// 获取被测对象测试设置信息
        /// </summary>
        /// <returns>
        /// 被测对象测试设置信息内容
        /// </returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // The list starts empty, so a record whose UUT info is not a furnace yields no entries
            // rather than an error.
            List<NPOIValue> data = new List<NPOIValue>();

            // The as-cast gives null for any other UUT info type, which skips every entry below.
            ThermalTreatmentFurnaceInfo info = this.CalRecord.UUTInfo as ThermalTreatmentFurnaceInfo;

            if (null != info)
            {
                //被测热处理炉使用／类别
                data.Add(new NPOIValue(this.InfoSheetName, 3, 3, info.SubUUTType.Name));

                //温度范围／温度上限／温度下限／温度单位
                data.Add(new NPOIValue(this.InfoSheetName, 5, 3, info.TemperatureMeasureRange.ToString()));
                // Besides the formatted range text, the upper bound, lower bound and unit go into
                // their own cells; the first coordinate steps by two (5, 7, 9, 11, 13, 15) while
                // the second stays at 3.
                data.Add(new NPOIValue(this.InfoSheetName, 7, 3, info.TemperatureMeasureRange.Upper.Value));
                data.Add(new NPOIValue(this.InfoSheetName, 9, 3, info.TemperatureMeasureRange.Lower.Value));
                data.Add(new NPOIValue(this.InfoSheetName, 11, 3, info.TemperatureMeasureRange.Unit.Display));

                //内腔栅格尺寸(长＊宽＊高)
                data.Add(new NPOIValue(this.InfoSheetName, 13, 3, info.EffectiveSize));

                //热处理炉内炉腔气氛
                data.Add(new NPOIValue(this.InfoSheetName, 15, 3, info.ThermalTreatmentFuranceAtmosphere));
            }

            return data;
        }
        #endregion

        #region  检定配置
        /// <summary>
        /// 获取检定配置信息。输出配置信息。
        /// </summary>
        /// <returns>内容信息集合。</returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // The profile is read only through the concrete test data, so it is null whenever the
            // cast fails.
            GBT9452_2012_TestData testData = this.TestData as GBT9452_2012_TestData;
            TempFieldCalibrationProfile profile = null != testData ? testData.Profile as TempFieldCalibrationProfile : null;

            // These four values sit at first coordinates 3, 5, 7 and 9 with the second fixed at
            // 15, beside the UUT block written at 3.
            if (null != testData)
            {
                //温度单位
                data.Add(new NPOIValue(this.InfoSheetName, 3, 15,
                   (testData.UUTInfo as SpaceTemperatureFieldUUTInfo).TemperatureMeasureRange.Unit.Display));

                //循环次数
                data.Add(new NPOIValue(this.InfoSheetName, 5, 15, profile.Cycles));

                //循环间隔时间
                data.Add(new NPOIValue(this.InfoSheetName, 7, 15, profile.Interval));

                //检测点个数
                data.Add(new NPOIValue(this.InfoSheetName, 9, 15,
                    profile.Points.Count().ToString()));
            }

            return data;
        }
        #endregion
        #endregion

        #region 模板结果Ｒｅｓｕｌｔ表

        /// <summary>
        /// 获取校准结果信息
        /// </summary>
        /// <returns>
        /// 模板结果Ｒｅｓｕｌｔ 表信息 内容集合
        /// </returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Starts from the base class entries, so the values below are appended after whatever
            // the base produced.
            List<NPOIValue> data = base.GetInfo_CalibrationResultInfo();

            GBT9452_2012_TestData testData = this.TestData as GBT9452_2012_TestData;
            if (null != testData)
            {
                // First row of results: the uniformity status goes at (5, 39) and the certificate
                // conclusion at (7, 39).
                int i = 5;
                int j = 39;
                //第一行
                data.Add(new NPOIValue(this.InfoSheetName, i, j,
                  testData.TestItemOfUniformity.TestItemStatus.GetExportString()));

                // The conclusion text comes from the certificate's result through
                // GetCalItemSettingTxt with the "Conclusion" key, not from the test data.
                data.Add(new NPOIValue(this.InfoSheetName, i + 2, j,
                    this.GetCalItemSettingTxt(this.Certificate.CertResult, "Conclusion", true)));

                //第二行
                i = 3;
                // Second row reuses i and j: the uniformity error string goes at (3, 44) and its
                // tolerance at (5, 44).
                j = 44;
                data.Add(new NPOIValue(this.InfoSheetName, i, j,
                   testData.TestItemOfUniformity.ErrorStr));

                data.Add(new NPOIValue(this.InfoSheetName, i + 2, j,
                    testData.TestItemOfUniformity.Tolerance));
            }
            return data;
        }
        #endregion

        #region 模板数据Ｄａｔａ表内容填充
        #region 检测项目信息
        /// <summary>
        /// 获取检测项目信息。
        /// </summary>
        /// <param name="testDataBase">检测数据。</param>
        /// <param name="sheetName">工作表名称。</param>
        /// <returns>检测项目数据。</returns>
        protected override List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // The base entries are kept and the uniformity summary is added to the same sheet
            // named by the caller.
            List<NPOIValue> data = base.GetData_TestItemInfo(testDataBase, sheetName);
            GBT9452_2012_TestData sTestData = testDataBase as GBT9452_2012_TestData;
            if (null != sTestData)
            {
                // Error string and tolerance text share the second coordinate 2, at first
                // coordinates 2 and 3.
                int i = 2;
                int j = 2;
                data.Add(new NPOIValue(sheetName, i, j, sTestData.TestItemOfUniformity.ErrorStr));
                data.Add(new NPOIValue(sheetName, i + 1, j, sTestData.TestItemOfUniformity.Tolerance.BindingString));

                j = 6;
                // The overall pass status goes at (2, 6) and the no-pass content at (2, 8), all on
                // the same first coordinate as the error string.
                data.Add(new NPOIValue(sheetName, i, j, sTestData.TestItemOfUniformity.TestItemStatus.GetExportString()));

                data.Add(new NPOIValue(sheetName, 2, 8, sTestData.NoPassContent));
            }
            return data;
        }
        #endregion

        #region 检测数据
        /// <summary>
        /// 获取检测数据。
        /// </summary>
        /// <param name="testDataBase">检测数据。</param>
        /// <param name="sheetName">工作表名称。</param>
        /// <returns>检测数据。</returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Any set point data is appended after the base entries for the same sheet.
            List<NPOIValue> data = base.GetData_TestDataInfo(testDataBase, sheetName);
            GBT9452_2012_TestData testData = testDataBase as GBT9452_2012_TestData;

            // Without concrete test data the base list is returned unchanged and no set point is
            // visited.
            if (null == testData) return data;

            //有几个点
            for (int i = 0; i < testData.SetPointDatas.Count; i++)
            {
                // Each set point is cast to the concrete result type; the members used below are
                // reached through it.
                GBT9452_2012SetPointFinalResult sp = testData.SetPointDatas[i] as GBT9452_2012SetPointFinalResult;
                // Each set point takes an eight-step slot: i = 0 uses 5, i = 1 uses 13, i = 2 uses
                // 21.
                int startRow = 5 + i * 8;//起始行数
                int startColumn = 31;//起始列数

                // The unit cell at (26, 7) is written once, from the first set point only.
                if (i == 0)//第一个点
                    data.Add(new NPOIValue(sheetName, 26, 7, sp.CalibrationSetPoint.Unit));
                // The set point text goes three steps before startColumn, at 28, with startRow as
                // the second coordinate, the same order used for the summary cells below.
                data.Add(new NPOIValue(sheetName, startColumn - 3, startRow, sp.TemperatureSetPoint.ToString()));

                //温度均匀度 均匀度 和 最大温差 与中心点的温差
                data.Add(new NPOIValue(sheetName, startColumn, startRow, sp.TestItemOfUniformity.ErrorStr));
                // Error string and tolerance sit in adjacent slots (31 and 32), each with the unit
                // written at startRow + 1.
                data.Add(new NPOIValue(sheetName, startColumn, startRow + 1, sp.CalibrationSetPoint.Unit));
                data.Add(new NPOIValue(sheetName, startColumn + 1, startRow, sp.TestItemOfUniformity.Tolerance));
                data.Add(new NPOIValue(sheetName, startColumn + 1, startRow + 1, sp.CalibrationSetPoint.Unit));

                //具体数据
                int startRowTable = 58 + i * 110;//数据起始行
                int startColumnTable = 7;//数据起始列

                // Each point's detailed table starts 110 rows apart: i = 0 at 58, i = 1 at 168, i
                // = 2 at 278, always at column 7; the helper adds to this same list.
                this.GetData_TestDataSinglePointInfo(data, sp, sheetName, startRowTable, startColumnTable);//单个点输出
            }

            return data;
        }

        /// <summary>
        /// 获取检测数据单点信息。
        /// </summary>
        /// <param name="data">输出的数据。</param>
        /// <param name="sPBase">检测单点数据结果。</param>
        /// <param name="sheetName">工作表名称。</param>
        /// <param name="startRow">起始行。</param>
        /// <param name="startColumn">起始列。</param>
        /// <returns>
        /// 检测数据的单点数据。
        /// </returns>
        protected List<NPOIValue> GetData_TestDataSinglePointInfo(List<NPOIValue> data, SpaceTemperatureFieldSetPointFinalResultBase sPBase, string sheetName, int startRow, int startColumn)
        {
            GBT9452_2012SetPointFinalResult sp = sPBase as GBT9452_2012SetPointFinalResult;

            // A non-matching result type returns the list untouched, so the caller's loop still
            // moves on to the next set point.
            if (null == sp) return data;

            //基本信息
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn - 2, sp.TemperatureSetPoint.ToString()));
            // Header row sits four rows above the readings: set point at startColumn - 2, unit at
            // startColumn, centre point tag at startColumn + 8; with startRow 58 and startColumn 7
            // these are (54, 5), (54, 7) and (54, 15).
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn, sp.CalibrationSetPoint.Unit));
            data.Add(new NPOIValue(sheetName, startRow - 4, startColumn + 8, sp.TemperatureCenterPointTag));

            // Holds, for one sample index at a time, the non-NaN readings of every position point.
            List<double> valuelist;

            //每个位置点
            for (int i = 0; i < sp.TemperaturePositionPointDatas.Count; i++)
            {
                //传感器TAG
                data.Add(new NPOIValue(sheetName, startRow - 2, startColumn + i * 2, sp.TemperaturePositionPointDatas[i].Tag));

                //温度值
                for (int j = 0; j < sp.TemperaturePositionPointDatas[i].Datas.Count; j++)
                {
                    // Time, row maximum and row minimum are filled only while visiting the first
                    // position, so each sample row gets them once; every position must hold at
                    // least as many samples as the first, since Datas[j] is indexed on all of
                    // them.
                    if (i == 0)//第一个位置点
                    {
                        //采集时间
                        data.Add(new NPOIValue(sheetName, startRow + j, 0, sp.TemperaturePositionPointDatas[i].Datas[j].CollectionTime));

                        //获取所有位置点的有效温度值
                        valuelist = sp.TemperaturePositionPointDatas.Where(t => !double.IsNaN(t.Datas[j].Value))
                            .Select(t => t.Datas[j].Value).ToList();

                        //最大值
                        if (valuelist.Count > 0)
                        {
                            // Max and min are taken over the non-NaN values, so a matching
                            // position always exists; on ties FirstOrDefault picks the earliest
                            // position, and its formatted BindingString is written to columns 3
                            // and 4.
                            data.Add(new NPOIValue(sheetName, startRow + j, 3,
                                sp.TemperaturePositionPointDatas.FirstOrDefault(t => t.Datas[j].Value == valuelist.Max()).Datas[j].BindingString));

                            //最小值
                            data.Add(new NPOIValue(sheetName, startRow + j, 4,
                                sp.TemperaturePositionPointDatas.FirstOrDefault(t => t.Datas[j].Value == valuelist.Min()).Datas[j].BindingString));
                        }
                    }

                    // Each position uses every second column: startColumn 7 puts positions 0, 1, 2
                    // at 7, 9, 11, with sample j on row startRow + j.
                    data.Add(new NPOIValue(sheetName, startRow + j, startColumn + 2 * i,
                        sp.TemperaturePositionPointDatas[i].Datas[j].BindingString));
                }

                //平均值,最大值,最小值
                data.Add(new NPOIValue(sheetName, startRow + 40, startColumn + 2 * i,
                    sp.TemperaturePositionPointDatas[i].AverageString));
                // The per-position summary rows sit at fixed offsets 40 to 44 below startRow, so
                // the table layout allows at most 40 sample rows before they overlap.
                data.Add(new NPOIValue(sheetName, startRow + 41, startColumn + 2 * i,
                    sp.TemperaturePositionPointDatas[i].MaxString));
                data.Add(new NPOIValue(sheetName, startRow + 42, startColumn + 2 * i,
                    sp.TemperaturePositionPointDatas[i].MinString));

                //偏差
                data.Add(new NPOIValue(sheetName, startRow + 43, startColumn + 2 * i,
                   sp.TemperaturePositionPointDatas[i].CorrectionValueString));

                //温度均匀度
                data.Add(new NPOIValue(sheetName, startRow + 44, startColumn + 2 * i,
                  (sp.TemperaturePositionPointDatas[i] as GBT9452_2012PositionPointData).TestItemOfUniformity.ErrorStr));

                //使用的传感器
                if (null != sp.TemperaturePositionPointDatas[i].Sensor)
                {
                    // Sensor details fill offsets 58 to 63 in the position's column and are
                    // skipped entirely when no sensor is attached.
                    data.Add(new NPOIValue(sheetName, startRow + 58, startColumn + 2 * i,
                    sp.TemperaturePositionPointDatas[i].Sensor.DeviceName));//设备名称
                    data.Add(new NPOIValue(sheetName, startRow + 59, startColumn + 2 * i,
                       sp.TemperaturePositionPointDatas[i].Sensor.DeviceNo));//设备编号
                    data.Add(new NPOIValue(sheetName, startRow + 60, startColumn + 2 * i,
                        sp.TemperaturePositionPointDatas[i].Sensor.CertNo));//证书编码
                    data.Add(new NPOIValue(sheetName, startRow + 61, startColumn + 2 * i,
                        sp.TemperaturePositionPointDatas[i].Sensor.Model));//型号
                    data.Add(new NPOIValue(sheetName, startRow + 62, startColumn + 2 * i,
                         sp.TemperaturePositionPointDatas[i].Sensor.Manufacturer));//制造厂商
                    data.Add(new NPOIValue(sheetName, startRow + 63, startColumn + 2 * i,
                        sp.TemperaturePositionPointDatas[i].Sensor.DueDate));//有效期
                    // Accuracy, certificate uncertainty and its coverage factor go at offsets 64
                    // to 66, written only when the sensor has a temperature field probe indicator.
                    var p = sp.TemperaturePositionPointDatas[i].Sensor.TechnicalIndicatorManager.GetTempFieldProbeIndicator();

                    if (p != null)
                    {
                        data.Add(new NPOIValue(sheetName, startRow + 64, startColumn + 2 * i,
                          p.AccuracyString));//准确度等级
                        data.Add(new NPOIValue(sheetName, startRow + 65, startColumn + 2 * i,
                         p.UncertaintyOfCertificate));//校准结果的不确定度
                        data.Add(new NPOIValue(sheetName, startRow + 66, startColumn + 2 * i,
                        p.KofUncertainty));//校准结果的不确定度包含因子K
                    }
                }
            }

            //温度均匀度，均匀度和最大温差，与中心点的温差
            data.Add(new NPOIValue(sheetName, startRow + 53, startColumn - 2, sp.TestItemOfUniformity.ErrorStr));
            // The set point's uniformity error and tolerance share offset 53, at startColumn - 2
            // and startColumn + 2.
            data.Add(new NPOIValue(sheetName, startRow + 53, startColumn + 2, sp.TestItemOfUniformity.Tolerance));

            //参考传感器
            if (null != sp.EReference)
            {
                // The reference device uses the same offsets 58 to 63 as the position sensors, but
                // in column startColumn - 2, to the left of the position columns.
                data.Add(new NPOIValue(sheetName, startRow + 58, startColumn - 2,
              sp.EReference.DeviceName));//设备名称
                data.Add(new NPOIValue(sheetName, startRow + 59, startColumn - 2,
                    sp.EReference.DeviceNo));//设备编号
                data.Add(new NPOIValue(sheetName, startRow + 60, startColumn - 2,
                   sp.EReference.CertNo));//证书编码
                data.Add(new NPOIValue(sheetName, startRow + 61, startColumn - 2,
                   sp.EReference.Model));//型号
                data.Add(new NPOIValue(sheetName, startRow + 62, startColumn - 2,
                  sp.EReference.Manufacturer));//制造厂商
                data.Add(new NPOIValue(sheetName, startRow + 63, startColumn - 2,
                  sp.EReference.DueDate));//有效期

                // A different indicator type is read here than for position sensors, and only its
                // measurement indicator is written, at offset 64.
                var p = sp.EReference.TechnicalIndicatorManager.GetTempFieldTestDeviceTechnicalIndicator();
                if (p != null)
                    data.Add(new NPOIValue(sheetName, startRow + 64, startColumn - 2,
                    p.MeasureTechnicalIndicator));//测量技术指标
            }

            // The same list object passed in is returned, so the caller may ignore the return
            // value.
            return data;
        }
        #endregion
        #endregion

    }
}
