/*
 * Builds the cell values for the Excel calibration certificate and record of a parasitic-potential
 * test, and chooses which template sheets stay in the workbook. Each override returns NPOIValue
 * entries, each holding a sheet name, two cell coordinates and a value. The overrides for result
 * info and test data start from the base class's list and append to it. The config-info step
 * stores the tolerance unit in ToleranceUnit, and the result-info step reads it back. Config info
 * must therefore be gathered first, or the unit cell gets whatever value the property held before.
 * Template choice depends on the industry standard, the export type, the pass status and the
 * channel count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Cal2.Wpf.Business.Helper;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    ///  校准证书的Excel导出
    /// </summary>
    internal class JJF1098_2003_ParasiticPotential_ExportData
        : TemperatureExportDataBase
    {
        #region private 

        #endregion

        #region protected

        #region abstract

        /// <summary>
        /// Backing field for ToleranceUnit. It is set only when the profile has an
        /// ElectricalTolerance; otherwise it keeps its earlier value.
        /// </summary>
        Unit _ToleranceUnit;
        public Unit ToleranceUnit
        {
            get { return _ToleranceUnit; }
            set { _ToleranceUnit = value; }
        }

        protected override List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            return base.GetInfo_UUTInfo_UUTBaseInfo();


        }
        protected override List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // This template has no index section, so an empty list adds no cells.
            return new List<NPOIValue>();
        }
        /// <summary>
        /// 获电位差计基本参数
        /// </summary>
        protected override List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // TestData is expected to be parasitic-potential test data, because the following
            // lines use testData without a null check.
            JJF1098_2003_ParasiticPotential_TestData testData = TestData as JJF1098_2003_ParasiticPotential_TestData;
            list.Add(new NPOIValue(InfoSheetName, 3, 15, testData.TestItemOfParasiticPotential.CalibrationItemProfile.Points.Count));
            list.Add(new NPOIValue(InfoSheetName, 5, 15, testData.TestItemOfParasiticPotential.CalibrationItemProfile.Cycles));
            list.Add(new NPOIValue(InfoSheetName, 7, 15, testData.TestItemOfParasiticPotential.CalibrationItemProfile.Groups));
            // If the profile is not a ParasiticPotentialCalibrationItem, only the point count,
            // cycles and groups are written.
            var profile = testData.TestItemOfParasiticPotential.CalibrationItemProfile as Cal2.DomainModel.Calibration.Profiles.Temperature.ParasiticPotentialCalibrationItem;
            if (profile != null)
            {
                if (profile.ElectricalTolerance != null)
                {
                    // The unit is remembered so that GetInfo_CalibrationResultInfo can later write
                    // it at cell 9,39.
                    this.ToleranceUnit = profile.ElectricalTolerance.Unit;
                    list.Add(new NPOIValue(InfoSheetName, 14, 15, profile.ElectricalTolerance.Value));
                    list.Add(new NPOIValue(InfoSheetName, 16, 15, profile.ElectricalTolerance.Unit));
                }
                list.Add(new NPOIValue(InfoSheetName, 18, 15, profile.WaitMinutesAfterOutage));
                list.Add(new NPOIValue(InfoSheetName, 20, 15, profile.WaitMinutesAfterShortConnection));
                list.Add(new NPOIValue(InfoSheetName, 22, 15, profile.ChannelDwellTime));
            }
            return list;
        }
        protected override List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = base.GetInfo_CalibrationResultInfo();
            JJF1098_2003_ParasiticPotential_TestData testData = TestData as JJF1098_2003_ParasiticPotential_TestData;
            // If the test data is of another type, only the base result cells are returned.
            if (testData != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 9, 39, ToleranceUnit));
                list.Add(new NPOIValue(InfoSheetName, 3, 40, CalRecord.CalibrationInfo.Remark));
                list.Add(new NPOIValue(InfoSheetName, 3, 41, testData.NoPassContent));
            }
            return list;
        }
        protected override List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = base.GetData_TestDataInfo(testDataBase, sheetName);
            JJF1098_2003_ParasiticPotential_TestData testData = testDataBase as JJF1098_2003_ParasiticPotential_TestData;
            // Every set point and box is walked; channels go into blocks three units apart along
            // the second coordinate, and readings run down the first coordinate.
            for (int i = 0; i < testData.TestItemOfParasiticPotential.SetPointDatas.Count; i++)
            {
                ParasiticPotentialSetPointData setPointData = testData.TestItemOfParasiticPotential.SetPointDatas[i];
                foreach (ParasiticPotentialBoxSetPointData boxSetPointData in setPointData.BoxSetPointDatas)
                {
                    int m = 0;
                    foreach (ParasiticPotentialChannelSetPointData channelSetPointData in boxSetPointData.ChannelSetPointDatas)
                    {
                        int j = 1;                       
                        // m counts channels within the current box, so channel 0 goes to 1,
                        // channel 1 to 4 and channel 2 to 7. Because m restarts at 0 for each box,
                        // every box and set point targets the same positions.
                        int k = 3 * (m++) + 1;
                        list.Add(new NPOIValue(sheetName, j, k,channelSetPointData.ChannelName));
                        foreach(var setPointDataValue in channelSetPointData.ParasiticPotentialDatas)
                        {
                            // The channel name sits at j = 1, so readings go to 2, 3 and onward,
                            // one per value in ParasiticPotentialDatas.
                            list.Add(new NPOIValue(sheetName, ++j, k, setPointDataValue.BindingString));
                        }
                        // The channel maximum is always placed at 32, whatever the number of
                        // readings.
                        list.Add(new NPOIValue(sheetName, 32, k, channelSetPointData.ParasiticPotentialDataMaxString));
                        k++;
                    }
                    // Box-level values share one column at fixed positions 33 to 36: tolerance
                    // value, tolerance unit, box maximum and the pass text.
                    list.Add(new NPOIValue(sheetName, 35, 1,boxSetPointData.ParasiticPotentialDataMaxString));
                    list.Add(new NPOIValue(sheetName, 33, 1, boxSetPointData.ToleranceValue.Value));
                    list.Add(new NPOIValue(sheetName, 34, 1, boxSetPointData.ToleranceValue.Unit.ToString()));
                    list.Add(new NPOIValue(sheetName, 36, 1, boxSetPointData.IsParasiticPotentialPassedToString));
                }

            }
            return list;
        }

        //获取证书模板
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            //获取当前校准证书的标准类型
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // For a certificate export, a passing result keeps the certificate sheet and any
                // other status keeps the notice sheet.
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                    }
                    else
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }

                }
                //校准记录
              
                else if (info.ExportType.ID == SheetType.Record.ID)
                {
                    var testData = info.Record.TestData as JJF1098_2003_ParasiticPotential_TestData;
                    var testItem = testData.TestItemOfParasiticPotential;
                    // The column count is read from the first box of the first set point, so at
                    // least one of each must exist. For example, 21 channels selects the
                    // 40-channel record, while 20 channels selects the normal record.
                    var columnCount = testItem.SetPointDatas[0].BoxSetPointDatas[0].ChannelSetPointDatas.Count;
                    if (columnCount>20)
                               return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_40);
                    else
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);

                }
            }

            // Null is returned when the standard is not JJG or the export type is neither
            // certificate nor record.
            return null;
        }
        #endregion

        protected override string GetConclusionDescription()
        {
            // No conclusion text is produced for this test.
            return string.Empty;
        }
        #endregion

        #region constants
        /// <summary>
        /// These constants are language-resource keys, not sheet names;
        /// ConvertLanguageResourceToSheetName turns them into the localized sheet names.
        /// </summary>
        const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";
        const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";
        const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";
        const string SHEETNAME_SELVENO_RECORD_40 = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_40";
        #endregion
    }
}
