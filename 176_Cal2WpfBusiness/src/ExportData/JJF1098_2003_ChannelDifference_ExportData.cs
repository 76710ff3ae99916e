/*
 * Fills Excel template cells for a channel collect-difference temperature calibration. Each
 * override returns NPOIValue entries, each holding a sheet name, a row, a column and a value, and
 * either extends the base TemperatureExportDataBase list or builds a new one. The info-sheet
 * methods write the instrument's accuracy and diameter, the profile settings and the result
 * remarks, and GetData_TestDataInfo lays per-channel readings out in columns of the record sheet.
 * ToleranceUnit is state shared between methods: GetInfo_CalibrationInfo_ConfigInfo sets it and
 * GetInfo_CalibrationResultInfo writes it. GetRemainingTemplateSheetNames chooses the template
 * sheet.
 */
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Selbera.Domain;
using System.Collections.Generic;
using System;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    class JJF1098_2003_ChannelDifference_ExportData : TemperatureExportDataBase
    {
        #region Parameter

        private Unit _TemperatureUnit;

        /// <summary>
        /// Holds the unit of the profile's electrical tolerance; within this class only
        /// GetInfo_CalibrationInfo_ConfigInfo assigns it.
        /// </summary>
        private Unit _ToleranceUnit;

        /// <summary>
        /// 测温点起始单元格间隔
        /// </summary>
        private const int POINTSPACE = 6;

        /// <summary>
        /// 组间起始单元格间隔
        /// </summary>
        private const int GROUPSPACE = 70;


        private const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";

        private const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";

        private const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";

        private const string SHEETNAME_SELVENO_RECORD_40 = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_40";

        #endregion

        #region Property

        /// <summary>
        /// 温度单位
        /// </summary>
        public Unit TemperatureUnit
        {
            get
            {
                return _TemperatureUnit;
            }
            set
            {
                _TemperatureUnit = value;
            }
        }

        public Unit ToleranceUnit
        {
            get
            {
                return _ToleranceUnit;
            }
            set
            {
                _ToleranceUnit = value;
            }
        }

        #endregion


        #region Method
        #region > 证书数据 - 被检测装置信息(证书)

        /// <summary>
        /// 获取Sheet被测对象信息列表
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            // Keeps the base entries unchanged and adds nothing further.
            List<NPOIValue> nPOIValueList = base.GetInfo_UUTInfo_UUTBaseInfo();

            UUTBaseInfo UUT = CalRecord.UUTInfo;

            return nPOIValueList;
        }

        /// <summary>
        /// 获取Sheet被测对象信息列表 - 特定可为空
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> nPOIValueList = new List<NPOIValue>();

            //根据类型区分存放的对象类型
            TCInfo TCInfo = CalRecord.UUTInfo as TCInfo;
            // Only thermocouple info records contribute cells; for any other UUT type the list
            // comes back empty.
            if (TCInfo != null)
            {

                // Accuracy and diameter go into column 3 of the info sheet, at rows 13 and 15.
                nPOIValueList.Add(new NPOIValue(InfoSheetName, 13, 3, TCInfo.Accuracy.BindingAccuracy));

                nPOIValueList.Add(new NPOIValue(InfoSheetName, 15, 3, TCInfo.TCDiameter));

            }

            return nPOIValueList;
        }

        #endregion

        #region > 证书数据 - 计量标准及主要配套设备(证书)

        /// <summary>
        /// 获取Sheet配置信息列表
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> nPOIValueList = new List<NPOIValue>();

            // The cast result is used directly below, so this method expects TestData to be the
            // channel collect-difference type.
            JJF1098_2003_ChannelCollectDifference_TestData TestData =
                base.TestData as JJF1098_2003_ChannelCollectDifference_TestData;


            // Point count, cycles and groups fill column 15 at rows 3, 5 and 7.
            nPOIValueList.Add(new NPOIValue(InfoSheetName, 3, 15, TestData.TestItemOfChannelCollectDifference.CalibrationItemProfile.Points.Count));

            nPOIValueList.Add(new NPOIValue(InfoSheetName, 5, 15, TestData.TestItemOfChannelCollectDifference.CalibrationItemProfile.Cycles));

            nPOIValueList.Add(new NPOIValue(InfoSheetName, 7, 15, TestData.TestItemOfChannelCollectDifference.CalibrationItemProfile.Groups));

            ChannelCollectDifferenceCalibrationItem CollectDifferenceCalibrationItem =
                TestData.TestItemOfChannelCollectDifference.CalibrationItemProfile as ChannelCollectDifferenceCalibrationItem;

            // The remaining cells, rows 13 to 21 of column 15, are written only when the profile
            // is a ChannelCollectDifferenceCalibrationItem.
            if (CollectDifferenceCalibrationItem != null)
            {

                // With no electrical tolerance, rows 13 and 15 stay empty and ToleranceUnit keeps
                // its previous value.
                if (CollectDifferenceCalibrationItem.ElectricalTolerance != null)
                {

                    ToleranceUnit = CollectDifferenceCalibrationItem.ElectricalTolerance.Unit;

                    nPOIValueList.Add(new NPOIValue(InfoSheetName, 13, 15, CollectDifferenceCalibrationItem.ElectricalTolerance.Value));

                    nPOIValueList.Add(new NPOIValue(InfoSheetName, 15, 15, CollectDifferenceCalibrationItem.ElectricalTolerance.Unit));

                }

                // Analog temperature value and unit are written as strings at rows 17 and 19, and
                // the sensor type at row 21.
                nPOIValueList.Add(new NPOIValue(InfoSheetName, 17, 15, CollectDifferenceCalibrationItem.AnalogTemperature.Value.ToString()));

                nPOIValueList.Add(new NPOIValue(InfoSheetName, 19, 15, CollectDifferenceCalibrationItem.AnalogTemperature.Unit.ToString()));

                nPOIValueList.Add(new NPOIValue(InfoSheetName, 21, 15, CollectDifferenceCalibrationItem.AnalogTemperatureSensorType.ToString()));

            }

            return nPOIValueList;
        }

        #endregion

        #region > 证书数据 - 测量结果(证书)

        /// <summary>
        /// 获取Sheet结论信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {

            List<NPOIValue> nPOIValueList = base.GetInfo_CalibrationResultInfo();

            //通道采集值均值差允许值
            JJF1098_2003_ChannelCollectDifference_TestData TestData =
                base.TestData as JJF1098_2003_ChannelCollectDifference_TestData;

            if (TestData != null)
            {

                // Writes whatever ToleranceUnit holds at this moment, so the cell shows the
                // tolerance unit only if GetInfo_CalibrationInfo_ConfigInfo has already run and
                // found a tolerance.
                nPOIValueList.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));

                nPOIValueList.Add(new NPOIValue(InfoSheetName, 3, 40, CalRecord.CalibrationInfo.Remark));

                // Remark and failure text go to column 40 and 41 at row 3.
                nPOIValueList.Add(new NPOIValue(InfoSheetName, 3, 41, TestData.NoPassContent));

            }


            return nPOIValueList;
        }

        #endregion


        #region > 证书数据 - 校准记录

        /// <summary>
        ///  导出Excel记录数据
        /// </summary>
        /// <param name="testDataBase">测试数据对象</param>
        /// <param name="sheetName">SheetName</param>
        /// <returns></returns>
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> nPOIValueList = base.GetData_TestDataInfo(testDataBase, sheetName);

            JJF1098_2003_ChannelCollectDifference_TestData TestData =
                testDataBase as JJF1098_2003_ChannelCollectDifference_TestData;

            // The cell positions below do not depend on i or on the box, so every set point and
            // box targets the same cells of sheetName.
            for (int i = 0; i < TestData.TestItemOfChannelCollectDifference.SetPointDatas.Count; i++)
            {

                ChannelCollectDifferenceSetPointData SubSetPointData =
                    TestData.TestItemOfChannelCollectDifference.SetPointDatas[i];

                foreach (ChannelCollectDifferenceBoxSetPointData BoxSetPointData in SubSetPointData.BoxSetPointDatas)
                {

                    // ID resets for each box, so channel columns restart at column 1 for each box.
                    int ID = 0;

                    foreach (ChannelCollectDifferenceChannelSetPointData ChannelSetPointData in BoxSetPointData.ChannelSetPointDatas)
                    {
                        // Row 1 holds the channel name; the readings start directly under it.
                        int idrow = 1;

                        // Each channel takes every third column; for example the first three
                        // channels land in columns 1, 4 and 7.
                        int idclol = 3 * ID++ + 1;

                        ///*通道号*/
                        nPOIValueList.Add(new NPOIValue(sheetName, idrow, idclol, ChannelSetPointData.ChannelName));

                        foreach (SetPointDataValue value in ChannelSetPointData.ChannelCollectDatas)
                        {

                            // idrow is incremented before use, so the first reading goes to row 2,
                            // the second to row 3, and so on.
                            nPOIValueList.Add(new NPOIValue(sheetName, idrow = idrow + 1, idclol, value.BindingString));

                        }

                        ///*通道采集值均值等*/
                        nPOIValueList.Add(new NPOIValue(sheetName, 32, idclol, ChannelSetPointData.ChannelCollectAverageValueStr));

                    }


                    ///*允许差值*/
                    nPOIValueList.Add(new NPOIValue(sheetName, 33, 1, BoxSetPointData.ToleranceValue.Value));

                    ///*允许差值单位*/
                    nPOIValueList.Add(new NPOIValue(sheetName, 34, 1, BoxSetPointData.ToleranceValue.Unit.ToString()));

                    ///*最大差值*/
                    nPOIValueList.Add(new NPOIValue(sheetName, 35, 1, BoxSetPointData.ChannelCollectDifferenceValueMaxStr));

                    ///*结论*/
                    nPOIValueList.Add(new NPOIValue(sheetName, 36, 1, BoxSetPointData.IsPassedToString));



                }


            }


            // The returned list holds the base entries first, then these per-channel and per-box
            // cells.
            return nPOIValueList;
        }

        #endregion

        /// <summary>
        /// Returns null unless the record uses a JJG standard and the export is a certificate or a
        /// record.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            //如果是 检定规范，返回证书和记录
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // For certificates, a passed result selects the certificate sheet and any other
                // status selects the notice sheet.
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {

                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID ==
                        CalibrationRecordTestItemStatus.Pass.StatusID)
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);

                }
                else if (info.ExportType.ID == SheetType.Record.ID)
                {

                    // The cast result is used without a check, and the channel count is read from
                    // the first box of the first set point, so at least one of each has to exist.
                    JJF1098_2003_ChannelCollectDifference_TestData TestData =
               info.Record.TestData as JJF1098_2003_ChannelCollectDifference_TestData;

                    JJG1089_2003_ChannelCollectDifferenceTestDataItem item =
                    TestData.TestItemOfChannelCollectDifference;

                    //获取设置点第一组，第一次循环组通道数
                    int length = item.SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas.Count;

                    // More than 20 channels selects the 40-channel record layout; for example 24
                    // channels use RECORD_40 and exactly 20 use RECORD.
                    if (length > 20) return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_40);

                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                }
            }

            return null;
        }


        #region MyRegion

        /// <summary>
        /// Returns an empty string, so this export supplies no conclusion text of its own.
        /// </summary>
        protected override string GetConclusionDescription()
        {

            return string.Empty;
        }
        #endregion

        #endregion
    }
}
