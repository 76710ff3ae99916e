/*
 * Builds the list of spreadsheet cell values for a calibrating-furnace temperature-field
 * calibration, with each entry an NPOIValue holding a sheet name, two cell coordinates and a
 * value. The overrides read CalRecord.UUTInfo and TestData and cast them to the furnace-specific
 * types. Most of them extend the list from the base implementation; the rest start a new list.
 * GetData_TestDataInfo walks every set point and passes one shared list through
 * GetData_ReferenceInfo, GetData_AxialTestPointData and GetData_RadialTestPointData in that order,
 * and each helper appends to it. Set-point blocks are stacked SPACE (80) rows apart, and the
 * device's temperature-field indicator is looked up once and cached.
 */
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TCalSettings;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.MetrologyBase.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.TestData;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// The overrides fill fixed cell positions in InfoSheetName or in the sheet name passed in, so
    /// moving a field in the template means changing the coordinates here.
    /// </summary>
    public class JJG351_1996_CalibratingFurnace_ExportData : TemperatureExportDataBase, ITelveria
    {
        #region Private Props

        /// <summary>
        /// 测试点间隔
        /// </summary>
        private const int SPACE = 80; 

        /// <summary>
        /// Backing field for TechnicalIndicator; it stays null until a matching indicator is found.
        /// </summary>
        private TemperatureFieldTechnicalIndicator _TechnicalIndicator;

        /// <summary>
        /// 技术参数获取
        /// </summary>
        private TemperatureFieldTechnicalIndicator TechnicalIndicator
        {
            // Lazy lookup: only the first successful search is cached. If no indicator is found,
            // the field stays null and the next read searches again.
            get
            {
                if (_TechnicalIndicator is null)
                {
                    // The getter expects UUTInfo to be a TemperatureLabDeviceDUTInfo whose DUTInfo
                    // is set, because the cast result is dereferenced on the next line without a
                    // check; GetInfo_UUTInfo_UUTIndexInfo checks both before reading this
                    // property.
                    var dutInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
                    // The property pattern is true only when the manager exists, its
                    // TechnicalIndicators list is non-null and it holds at least one entry, so an
                    // empty list leaves the field null.
                    if (dutInfo.DUTInfo.TechnicalIndicatorManager is { TechnicalIndicators: { Count: > 0 } })
                    {
                        // Takes the first indicator of the temperature-field type. If the list
                        // holds only other indicator kinds, FirstOrDefault yields null and nothing
                        // is cached.
                        _TechnicalIndicator = dutInfo.DUTInfo.TechnicalIndicatorManager.TechnicalIndicators
                            .FirstOrDefault(t => t is TemperatureFieldTechnicalIndicator) as TemperatureFieldTechnicalIndicator;
                    }
                }

                // Callers must handle null, as GetInfo_UUTInfo_UUTIndexInfo does.
                return _TechnicalIndicator;
            }
        }
        #endregion

        #region Override funcs
                
        /// <summary>
        /// 被校设备基本信息
        /// </summary>
        /// <returns></returns>
         protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Extends the base list rather than replacing it. If UUTInfo is not the lab-device
            // type or has no DUTInfo, the base list is returned unchanged.
            List<NPOIValue> datas = base.GetInfo_UUTInfo_UUTBaseInfo();

            var dutInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
            if (dutInfo != null && dutInfo.DUTInfo is not null)
            {
                // Traceability and certificate fields go in column 1 on every second row, from 35
                // through 49.
                datas.Add(new NPOIValue(InfoSheetName, 35, 1, dutInfo.DUTInfo.SocialPubSTDCertNo));
                datas.Add(new NPOIValue(InfoSheetName, 37, 1, dutInfo.DUTInfo.CalIntervalDateStr));
                datas.Add(new NPOIValue(InfoSheetName, 39, 1, dutInfo.DUTInfo.DueDate));
                datas.Add(new NPOIValue(InfoSheetName, 41, 1, dutInfo.DUTInfo.TraceabilityInstitution));
                datas.Add(new NPOIValue(InfoSheetName, 43, 1, dutInfo.DUTInfo.TraceabilityStandard));
                datas.Add(new NPOIValue(InfoSheetName, 45, 1, dutInfo.DUTInfo.STDTraceabilityInstitution));
                datas.Add(new NPOIValue(InfoSheetName, 47, 1, dutInfo.DUTInfo.STDTraceabilityStandard));
                datas.Add(new NPOIValue(InfoSheetName, 49, 1, dutInfo.DUTInfo.Remark));
            }
            return datas;
        }

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Starts a new list instead of calling the base, so only the indicator cells below are
            // produced. The result is empty when there is no DUTInfo or no temperature-field
            // indicator.
            List<NPOIValue> datas = new();
            var dutInfo = CalRecord.UUTInfo as TemperatureLabDeviceDUTInfo;
            if (dutInfo != null && dutInfo.DUTInfo is not null)
            {
                // Reads go through the cached property, so the indicator list is searched only
                // until a match is found.
                if (TechnicalIndicator != null)
                {
                    // The range is written as "lower~upper"; for example, a lower value of 50 and
                    // an upper value of 1200 give "50~1200".
                    string max = TechnicalIndicator.Range.Lower.Value + "~" + TechnicalIndicator.Range.Upper.Value;
                    datas.Add(new NPOIValue(InfoSheetName, 3, 3, max));//被校炉温场量程
                    datas.Add(new NPOIValue(InfoSheetName, 5, 3, TechnicalIndicator.Range.Unit));
                    datas.Add(new NPOIValue(InfoSheetName, 7, 3, TechnicalIndicator.AxialUniformity.Value));//被校炉标称轴向温度场均匀性
                    datas.Add(new NPOIValue(InfoSheetName, 9, 3, TechnicalIndicator.RadialUniformity.Value));//被校炉标称径向温度场均匀性
                    datas.Add(new NPOIValue(InfoSheetName, 11, 3, TechnicalIndicator.Fluctuation.Value));//被校炉标称波动性
                }
            }
            return datas;
        }

        /// <summary>
        /// 校准配置信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> datas = new();
            // There is no null check after this cast, so TestData must be a
            // JJG351_1996_CalibrationFurnaceTestData or the next line throws.
            var testData = TestData as JJG351_1996_CalibrationFurnaceTestData;
            // Column 15 holds the configuration summary: cycles in row 3, enabled axial and radial
            // point counts in rows 5 and 7, and the set-point count in row 9.
            datas.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfCalibrationFurnace.CalibrationItemProfile.Cycles));
            // The axial and radial point counts are written only when the profile is the
            // calibrating-furnace item; otherwise rows 5 and 7 are not added.
            if (testData.TestItemOfCalibrationFurnace.CalibrationItemProfile is CalibrationFurnaceCalibrationItem calFurnaceProfile)
            {
                // Only points with IsEnable set are counted, so disabled points in the profile do
                // not change the figure.
                datas.Add(new NPOIValue(InfoSheetName, 5, 15, calFurnaceProfile.AxialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
                datas.Add(new NPOIValue(InfoSheetName, 7, 15, calFurnaceProfile.RadialTemperatureFieldTestPoints.Count(t => t.IsEnable)));
            }
            // Counts all set-point entries, whatever type each one has.
            datas.Add(new NPOIValue(InfoSheetName, 9, 15, testData.TestItemOfCalibrationFurnace.SetPointDatas.Count));
            return datas;
        }

        /// <summary>
        /// 结论及附页说明
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> datas = new();
            // Writes only the localized text found under this resource key into the conclusion
            // cell.
            string lang = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_REFERTOATTACHEDPAGES");
            datas.Add(new NPOIValue(InfoSheetName, 59, 13, lang));
            return datas;
        }

        /// <summary>
        /// 校准结果
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // Appends the axial and radial uniformity error strings to the base result rows. If
            // the cast fails, the base list is returned without them.
            List<NPOIValue> datas = base.GetInfo_CalibrationResultInfo();
            var testData = TestData as JJG351_1996_CalibrationFurnaceTestData;
            if (testData is not null)
            {
                datas.Add(new NPOIValue(InfoSheetName, 7, 39, testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
                datas.Add(new NPOIValue(InfoSheetName, 9, 39, testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            }
            return datas;
        }

        /// <summary>
        /// 计算数据
        /// </summary>
        /// <param name="testDataBase"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {

            // Starts from the base rows, then writes the overall results at the top of the sheet:
            // row 2 for axial and row 3 for radial, with the error string in column 6 and the item
            // settings text in column 8.
            List<NPOIValue> datas = base.GetData_TestDataInfo(testDataBase, sheetName);
            // Unlike the cover and result methods, this cast is not checked, so the passed test
            // data must be the furnace type.
            var testData = testDataBase as JJG351_1996_CalibrationFurnaceTestData;
            datas.Add(new NPOIValue(sheetName, 2, 6, testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr));
            datas.Add(new NPOIValue(sheetName, 2, 8, GetCalItemSettingTxt(testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity)));
            datas.Add(new NPOIValue(sheetName, 3, 6, testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr));
            datas.Add(new NPOIValue(sheetName, 3, 8, GetCalItemSettingTxt(testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity)));

            // Each set point's index is passed on as num, and the axial and radial helpers use it
            // to move to that set point's 80-row block.
            for (int i = 0; i < testData.TestItemOfCalibrationFurnace.SetPointDatas.Count; i++)
            {
                var sPBase = testData.TestItemOfCalibrationFurnace.SetPointDatas[i];
                // The three helpers append to the same list in this order and return it, so their
                // results need not be collected separately.
                GetData_ReferenceInfo(datas, sPBase, sheetName, i);
                GetData_AxialTestPointData(datas, sPBase, sheetName, i);
                GetData_RadialTestPointData(datas, sPBase, sheetName, i);
            }
            return datas;
        }

        protected List<NPOIValue> GetData_ReferenceInfo(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // Set points of other subtypes add nothing and the list comes back unchanged.
            if (sPBase is not CalibrationFurnaceSetPointData sPData)
            {
                return data;
            }
            // Each reference standard gets its own column: the first in column 7, the second in
            // column 10, and the electrical reference's device number in column 15. Rows 15–24
            // hold ID, due date, certificate number, graduation, grade, device number and the four
            // fixed-point values.
            data.Add(new NPOIValue(sheetName, 15, 7, sPData.ReferenceID));
            // When Reference is null, the null-conditional reads still add cells, but with null
            // values.
            data.Add(new NPOIValue(sheetName, 16, 7, sPData.Reference?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 7, sPData.Reference?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 7, sPData.Reference?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 7, sPData.Reference?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 7, sPData.Reference?.DeviceNo));
            // If Reference is null, the whole chain is null. If the sensor indicator is not an
            // STCTechnicalIndicator, the cast gives null too, and in both cases rows 21–24 are
            // skipped.
            var stc = sPData.Reference?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            if (stc != null)
            {
                data.Add(new NPOIValue(sheetName, 21, 7, stc.Zinc));
                data.Add(new NPOIValue(sheetName, 22, 7, stc.Aluminum));
                data.Add(new NPOIValue(sheetName, 23, 7, stc.Antimony));
                data.Add(new NPOIValue(sheetName, 24, 7, stc.Copper));
            }


            data.Add(new NPOIValue(sheetName, 15, 10, sPData.ReferenceID2));
            data.Add(new NPOIValue(sheetName, 16, 10, sPData.Reference2?.DueDate));
            data.Add(new NPOIValue(sheetName, 17, 10, sPData.Reference2?.CertNo));
            data.Add(new NPOIValue(sheetName, 18, 10, sPData.Reference2?.TempSensorGraduation));
            data.Add(new NPOIValue(sheetName, 19, 10, sPData.Reference2?.TempGrade));
            data.Add(new NPOIValue(sheetName, 20, 10, sPData.Reference2?.DeviceNo));
            // Same rule as for the first reference: the four fixed-point rows in column 10 are
            // written only for an STC indicator.
            var stc2 = sPData.Reference2?.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as STCTechnicalIndicator;
            if (stc2 != null)
            {
                data.Add(new NPOIValue(sheetName, 21, 10, stc2.Zinc));
                data.Add(new NPOIValue(sheetName, 22, 10, stc2.Aluminum));
                data.Add(new NPOIValue(sheetName, 23, 10, stc2.Antimony));
                data.Add(new NPOIValue(sheetName, 24, 10, stc2.Copper));
            }


            // No cell is added here when there is no electrical reference.
            if (sPData.EReference is not null)
            {
                data.Add(new NPOIValue(sheetName, 15, 15, sPData.EReference.DeviceNo));
            }
            return data;
        }

        protected List<NPOIValue> GetData_AxialTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // The axial block for set point num starts at row 50 + 80·num, so num 0 starts at row
            // 50 and num 1 at row 130. The radial block of the same set point starts 40 rows
            // lower.
            int startY = 50 + SPACE * num;
            int startX = 3;//区分轴向测试点和径向测试点 3+
            // Returns early, writing no set-point or deviation cells, when the set point is
            // another type or has no axial list.
            if (sPBase is not CalibrationFurnaceSetPointData sPData || sPData.AxialSetPointDatas == null)
            {
                return data;
            }

            for (int i = 0; i < sPData.AxialSetPointDatas.Count; i++)
            {
                // One row per cycle, starting at startY, with the cycle index j selecting both the
                // row and the reading index. Each RefData, ElectricityData and CoolEndData list
                // therefore needs at least Cycles entries.
                for (int j = 0; j < sPData.CalibrationItemProfile.Cycles; j++)
                {
                    // Column is startX + (AxialTestPoint + 5)·6 + offset, so each axial position
                    // owns six columns: three for Ref1 and three for Ref2. For example,
                    // AxialTestPoint −5 maps to columns 3–8 and 0 maps to columns 33–38.
                    data.Add(new NPOIValue(sheetName, startY + j, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref1.RefData[j].BindingString));//被校炉第一支参考标准器数据
                    data.Add(new NPOIValue(sheetName, startY + j, startX + 1 + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref1.ElectricityData[j].BindingString));//被校炉第一支参考标准器电机数据
                    data.Add(new NPOIValue(sheetName, startY + j, startX + 2 + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref1.CoolEndData[j].BindingString));//被校炉第一支参考标准器冷端数据
                    data.Add(new NPOIValue(sheetName, startY + j, startX + 3 + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref2.RefData[j].BindingString));//被校炉第二支参考标准器数据
                    data.Add(new NPOIValue(sheetName, startY + j, startX + 4 + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref2.ElectricityData[j].BindingString));//被校炉第二支参考标准器电机数据
                    data.Add(new NPOIValue(sheetName, startY + j, startX + 5 + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].Ref2.CoolEndData[j].BindingString));//被校炉第二支参考标准器冷端数据
                }

                // The averages sit at the fixed row startY + 10 under the same six columns,
                // whatever the cycle count.
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                    sPData.AxialSetPointDatas[i].Ref1.RefDataAverageString));//被校炉第一支参考标准器平均值
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6 + 1,
                    sPData.AxialSetPointDatas[i].Ref1.ElectricityAverageString));//被校炉第一支参考标准器电机数据平均值
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6 + 2,
                    sPData.AxialSetPointDatas[i].Ref1.CoolEndAverageString));//被校炉第一支参考标准器冷端数据平均值
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6 + 3,
                    sPData.AxialSetPointDatas[i].Ref2.RefDataAverageString));//被校炉第二支参考标准器数据平均值
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6 + 4,
                    sPData.AxialSetPointDatas[i].Ref2.ElectricityAverageString));//被校炉第二支参考标准器电机数据平均值
                data.Add(new NPOIValue(sheetName, startY + 10, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6 + 5,
                    sPData.AxialSetPointDatas[i].Ref2.CoolEndAverageString));//被校炉第二支参考标准器冷端数据平均值

                // Real temperature at the point's own column in row startY + 11. It is written
                // again in the summary row below.
                data.Add(new NPOIValue(sheetName, startY + 11, startX + (sPData.AxialSetPointDatas[i].AxialTestPoint + 5) * 6,
                        sPData.AxialSetPointDatas[i].RealTemperatureString));//实际工作温度
                // The summary rows place points side by side in list order (column startX + i),
                // not by AxialTestPoint. The position label goes in row +12 and the real
                // temperature in row +13.
                data.Add(new NPOIValue(sheetName, startY + 12, startX + i, sPData.AxialSetPointDatas[i].AxialTestPointDisplay));//测试点位置
                data.Add(new NPOIValue(sheetName, startY + 13, startX + i, sPData.AxialSetPointDatas[i].RealTemperatureString));//实际工作温度
            }

            // The set point and unit go in columns 0 and 1 of row startY + 9. The maximum
            // deviation and the seven-point deviation go in row startY + 11, left of the reading
            // columns that start at column 3.
            data.Add(new NPOIValue(sheetName, startY + 9, startX - 3, sPData.TemperatureSetPoint.Value));//设定值

            data.Add(new NPOIValue(sheetName, startY + 9, startX - 2, sPData.TemperatureSetPoint.Unit));//设定值
            data.Add(new NPOIValue(sheetName, startY + 11, startX - 3, sPData.MaxAxialDeviationString));//最大偏差
            data.Add(new NPOIValue(sheetName, startY + 11, startX - 2, sPData.MaxAxialDeviationWith7PointString));//修正偏差  
            return data;
        }

        protected List<NPOIValue> GetData_RadialTestPointData(List<NPOIValue> data, TemperatureFieldTestSetPointDataBase sPBase, string sheetName, int num)
        {
            // The radial block starts at row 90 + 80·num, 40 rows below the axial block of the
            // same set point.
            int startY = 90 + SPACE * num;
            int startX = 3;//区分轴向数据第一个点x=3；
            if (sPBase is not CalibrationFurnaceSetPointData sPData || sPData.RadialSetPointDatas == null)
            {
                return data;
            }
            // n counts only the axial positions actually written, so the summary columns 3 + n
            // stay adjacent even when some positions are skipped.
            int n = 0;
            for (int i = 0; i < sPData.RadialSetPointDatas.Count; i++)
            {
                // Only axial positions −2 through 2 are exported; the others are skipped entirely.
                if (sPData.RadialSetPointDatas[i].AxialTestPoint > -3 && sPData.RadialSetPointDatas[i].AxialTestPoint < 3)
                {
                    // Each axial position gets a 24-column band: position −2 starts at column 3, 0
                    // at column 51 and 2 at column 99. Within a band, radial point j takes six
                    // columns starting at startX + j·6.
                    startX = 3 + (sPData.RadialSetPointDatas[i].AxialTestPoint + 2) * 24;
                    for (int j = 0; j < sPData.RadialSetPointDatas[i].RadialSetPointDatas.Count; j++)
                    {
                        // As in the axial block, cycle k goes to row startY + k, so each reading
                        // list must have at least Cycles entries.
                        for (int k = 0; k < sPData.CalibrationItemProfile.Cycles; k++)
                        {
                            data.Add(new NPOIValue(sheetName, startY + k, startX + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.RefData[k].BindingString));//被校炉第一支参考标准器数据
                            data.Add(new NPOIValue(sheetName, startY + k, startX + 1 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.ElectricityData[k].BindingString));//被校炉第一支参考标准器电机数据
                            data.Add(new NPOIValue(sheetName, startY + k, startX + 2 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.CoolEndData[k].BindingString));//被校炉第一支参考标准器冷端数据
                            data.Add(new NPOIValue(sheetName, startY + k, startX + 3 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.RefData[k].BindingString));//被校炉第二支参考标准器数据
                            data.Add(new NPOIValue(sheetName, startY + k, startX + 4 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.ElectricityData[k].BindingString));//被校炉第二支参考标准器电机数据
                            data.Add(new NPOIValue(sheetName, startY + k, startX + 5 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.CoolEndData[k].BindingString));//被校炉第二支参考标准器冷端数据

                        }
                        // Averages go in row startY + 10 and the real temperature in row startY +
                        // 11, under each radial point's six columns.
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.RefDataAverageString));//被校炉第一支参考标准器平均值
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + 1 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.ElectricityAverageString));//被校炉第一支参考标准器电机数据平均值
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + 2 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref1.CoolEndAverageString));//被校炉第一支参考标准器冷端数据平均值
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + 3 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.RefDataAverageString));//被校炉第二支参考标准器数据平均值
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + 4 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.ElectricityAverageString));//被校炉第二支参考标准器电机数据平均值
                        data.Add(new NPOIValue(sheetName, startY + 10, startX + 5 + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].Ref2.CoolEndAverageString));//被校炉第二支参考标准器冷端数据平均值
                        data.Add(new NPOIValue(sheetName, startY + 11, startX + j * 6,
                                sPData.RadialSetPointDatas[i].RadialSetPointDatas[j].RealTemperatureString));//实际工作温度
                    }
                    // The temperature deviation for this axial position goes once, in the band's
                    // first column, in row startY + 12.
                    data.Add(new NPOIValue(sheetName, startY + 12, startX,
                                sPData.RadialSetPointDatas[i].TempertureDeviationString));//温度偏差
                    // Summary rows +13 (position) and +14 (deviation) list the kept positions left
                    // to right from column 3.
                    data.Add(new NPOIValue(sheetName, startY + 13, 3 + n, sPData.RadialSetPointDatas[i].AxialTestPointDisplay));//测试点位置
                    data.Add(new NPOIValue(sheetName, startY + 14, 3 + n, sPData.RadialSetPointDatas[i].TempertureDeviationString));//温度偏差
                    n++;
                }
            }

            // The set point and unit go in columns 0 and 1 of row startY + 10, and the maximum
            // radial deviation in column 0 of row +12. These columns lie left of every band, which
            // starts at column 3.
            data.Add(new NPOIValue(sheetName, startY + 10, 0, sPData.TemperatureSetPoint.Value));//设定值
            data.Add(new NPOIValue(sheetName, startY + 10, 1, sPData.TemperatureSetPoint.Unit));//设定值
            data.Add(new NPOIValue(sheetName, startY + 12, 0, sPData.MaxRadialDeviationString));//最大偏差
            return data;
        }

        /// <summary>
        /// 计算结论描述信息
        /// </summary>
        /// <returns></returns>
        protected override string GetConclusionDescription()
        {
            // An empty string means this export supplies no conclusion description text.
            return string.Empty;
        }

        /// <summary>
        /// 获取封面结论信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> datas = base.GetCoverResultInfo(isAsLeft);
            // isAsLeft selects which test data GetTestData returns. If that data is not the
            // furnace type, only the base cover entries come back.
            var testData = GetTestData(isAsLeft) as JJG351_1996_CalibrationFurnaceTestData;
            if (testData is not null)
            {
                // The error strings get the set-point unit appended through GetStrValue before
                // they go to the cover items.
                datas.AddRange(GetCoverParamResult(CoverResultItem.AXIAL_UNIFORMITY_ERROR, GetStrValue(testData.TestItemOfCalibrationFurnace.TestItemOfAxialUniformity.ErrorStr,testData), isAsLeft));
                datas.AddRange(GetCoverParamResult(CoverResultItem.RADIAL_UNIFORMITY_ERROR, GetStrValue(testData.TestItemOfCalibrationFurnace.TestItemOfRadialUniformity.ErrorStr,testData), isAsLeft));
            }
            return datas;
        }

        private string GetStrValue(string value, JJG351_1996_CalibrationFurnaceTestData testData)
        {
            // A null or empty error stays empty, so no unit appears on its own on the cover.
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            // The unit comes from the first set point only. With no set points, the value is
            // returned without a unit.
            var sPBase = testData.TestItemOfCalibrationFurnace.SetPointDatas.FirstOrDefault();
            if (sPBase is not null)
            {
                // For example, a value of "0.8" with a unit whose ToString gives "℃" returns
                // "0.8℃".
                return value + sPBase.TemperatureSetPoint.Unit.ToString();
            }
            return value;
        }
        #endregion
    }
}
