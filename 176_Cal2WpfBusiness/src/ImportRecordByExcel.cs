/*
 * Imports pressure-gauge calibration records from an Excel workbook, guided by a second Excel
 * workbook that says where each value lives. CheckConfigFile and CheckRecordFile open the two
 * workbooks and must run before ImportCalData. ImportCalData then calls LoadConfig to read field
 * mappings, standard mappings and per-type sheet settings into private lists. For each configured
 * gauge type, each row of the record sheet becomes a CalibrationRecord: gauge details, calibration
 * info, set-point readings (from delimited cells or from an index sheet in the config workbook)
 * and common metadata are all read through GetRecordFieldValue, then the data is calculated. All
 * collected records are saved and logged in one batch, and any exception aborts the import with
 * false.
 */
using Cal2.DataAccess.DataClass;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.SpreadSheet.Utils;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using CalroLix;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DataAccess.Config;
using System.IO;
using Cal2.Wpf.Business.Base.DataClass;
using Cal2.Core;
namespace Cal2.Wpf.Business
{
    /// <summary>
    /// Each instance holds the two file paths, the loaded mapping tables and the Records collection
    /// in fields; every row-level helper reads those fields, so the helpers only work after
    /// LoadConfig has filled them.
    /// </summary>
    public class ImportRecordByExcel
    {
        #region ConfigExcel Key
        /// <summary>
        /// Sheet in the config workbook that holds the key cells found by TryLoadRangeConfigValue
        /// and the tables their ranges point to.
        /// </summary>
        private const string SHEET_NAME_BASE_DATA = "配置表";
        /// <summary>
        /// Sheet in the config workbook searched by GetDialPressureGaugeSetPointDatasByIndexData
        /// for a row's flag text and the block of set points under it.
        /// </summary>
        private const string SHEET_NAME_INDEX_DATA = "索引数据表";
        /// <summary>
        /// Each KEY_RANGE_* text is searched for in the base sheet, and the cell to its right gives
        /// the cell range of the table that LoadConfig reads; this one is the field-to-column
        /// mapping.
        /// </summary>
        private const string KEY_RANGE_COLUMN_DATA = "RANGE_COLUMN_DATA";
        /// <summary>
        /// Table of standard ranges with their reference device IDs and measurement standard IDs.
        /// </summary>
        private const string KEY_RANGE_STD_MAPPING = "RANGE_STD_MAPPING";
        /// <summary>
        /// Table of DUT type ID, record sheet name and first data row.
        /// </summary>
        private const string KEY_RANGE_DUT_TYPE = "RANGE_DUT_TYPE";

        private const string KEY_ENABLEEXTERNALDATA = "ENABLEEXTERNALDATA";
        #endregion

        #region Config const
        /// <summary>
        /// Accepts a number pair such as "-0.1~2.5" or "+0~60", with optional signs and decimals.
        /// Mapping rows whose range fails it are dropped in LoadConfig, which is what lets
        /// GetStandardInfo call double.Parse on both ends.
        /// </summary>
        private readonly string RangePattern = @"^(\-|\+)?\d+(\.\d+)?(~|~)(\-|\+)?\d+(\.\d+)?$";
        /// <summary>
        /// Upper bound for the row indexes scanned in the record sheet and in the index data sheet;
        /// rows at or beyond it are never read.
        /// </summary>
        private readonly int MaxRow = 100;
        /// <summary>
        /// Chooses between the two set-point readers in the Set*TestData methods: false reads the
        /// four delimited value cells of the record row, true follows the EXTERNALDATAINDEX flag
        /// into the index data sheet.
        /// </summary>
        private bool EnableIndexData = false;
        #endregion
        #region Record Key

        /// <summary>
        /// These keys are matched against the Key column of the field-mapping table;
        /// GetRecordFieldValue returns empty text for a key that has no mapping row.
        /// </summary>
        private const string KEY_DUTNAME = "DUTNAME";
        private const string KEY_CUSTOMERNAME = "CUSTOMERNAME";
        private const string KEY_MANUFACTURERNAME = "MANUFACTURERNAME";
        private const string KEY_CONSIGNATIONNO = "CONSIGNATIONNO";
        private const string KEY_FACTORYNO = "FACTORYNO";
        private const string KEY_SAMPLENO = "SAMPLENO";
        private const string KEY_MODEL = "MODEL";
        private const string KEY_INPUTSIGNAL = "INPUTSIGNAL";
        private const string KEY_UNIT = "UNIT";
        private const string KEY_TOLERANCESPAN = "TOLERANCESPAN";
        private const string KEY_RESOLUTION = "RESOLUTION";
        private const string KEY_SERVICECONDITION = "SERVICECONDITION";
        private const string KEY_RESERVENO1 = "RESERVENO1";
        private const string KEY_RESERVENO2 = "RESERVENO2";
        private const string KEY_SENSORTYPE = "SENSORTYPE";
        private const string KEY_WORKMEDIUM = "WORKMEDIUM";
        private const string KEY_SHOTPIN = "SHOTPIN";
        private const string KEY_INSTALLLOCATION = "INSTALLLOCATION";
        private const string KEY_INSTALLMODE = "INSTALLMODE";
        private const string KEY_CALINTERVAL = "CALINTERVAL";
        private const string KEY_RECEIVEDATE = "RECEIVEDATE";
        private const string KEY_ISELECTRICCONTACT = "ISELECTRICCONTACT";
        private const string KEY_IS300BOXPRECISE = "IS300BOXPRECISE";
        private const string KEY_CALIBRATIONDEVICES = "CALIBRATIONDEVICES";
        private const string KEY_MEASUREMENTSTANDARDS = "MEASUREMENTSTANDARDS";
        private const string KEY_RECORDNO = "RECORDNO";
        private const string KEY_CERTIFICATENO = "CERTIFICATENO";
        private const string KEY_BUSINESSTYPE = "BUSINESSTYPE";
        private const string KEY_CALDATE = "CALDATE";
        private const string KEY_CREATEDATE = "CREATEDATE";
        private const string KEY_UPDATEDATE = "CREATEDATE";
        private const string KEY_VERIFIER = "VERIFIER";
        private const string KEY_AUDITOR = "AUDITOR";
        private const string KEY_AUDITINGDATE = "AUDITINGDATE";
        private const string KEY_APPROVER = "APPROVER";
        private const string KEY_TEMPERATURE = "TEMPERATURE";
        private const string KEY_HUMIDITY = "HUMIDITY";
        private const string KEY_ATMOSPHERE = "ATMOSPHERE";
        private const string KEY_APPEARANCE = "APPEARANCE";
        private const string KEY_ZERO = "ZERO";
        private const string KEY_INDICATORSMOTHNESS = "INDICATORSMOTHNESS";
        private const string KEY_NEGATIVESETPOINTNUM = "NEGATIVESETPOINTNUM";
        private const string KEY_POSITIVESETPOINTNUM = "POSITIVESETPOINTNUM";
        private const string KEY_CALPOINTLIST = "CALPOINTLIST";
        private const string KEY_ASCNOTTAPPEDVALUES = "ASCNOTTAPPEDVALUES";
        private const string KEY_DESCNOTTAPPEDVALUES = "DESCNOTTAPPEDVALUES";
        private const string KEY_ASCTAPPEDVALUES = "ASCTAPPEDVALUES";
        private const string KEY_DESCTAPPEDVALUES = "DESCTAPPEDVALUES";
        private const string KEY_EXTERNALDATAINDEX = "EXTERNALDATAINDEX";
        #endregion

        public string CalRecordFilePath { get; set; }
        public string CalRecordConfigFilePath { get; set; }
        /// <summary>
        /// Created only by CheckConfigFile and read by LoadConfig, TryLoadRangeConfigValue and the
        /// index-data reader, so the config workbook has to be opened first.
        /// </summary>
        private ExcelBuilderAdapter _ConfigExcel;
        /// <summary>
        /// Created by CheckRecordFile and read only through GetRecordFieldValue.
        /// </summary>
        private ExcelBuilderAdapter _RecordExcel;
        /// <summary>
        /// Filled by LoadConfig. _StandardInfos may stay null, and then GetStandardInfo leaves the
        /// device and standard lists empty.
        /// </summary>
        private List<RecordField> _RecordFields;
        private List<StandardInfo> _StandardInfos;
        private List<DUTTypeConfig> _DUTTypeConfigs;
        /// <summary>
        /// Collects the records of every DUT type in one ImportCalData call and is handed to
        /// CalibrationDataBAO.Save as a single batch; it is created only in the constructor.
        /// </summary>
        private ObservableCollection<CalibrationRecord> Records;
        public ImportRecordByExcel(string filePath, string configFilePath)
        {
            CalRecordFilePath = filePath;
            CalRecordConfigFilePath = configFilePath;
            Records = new ObservableCollection<CalibrationRecord>();
        }
        /// <summary>
        /// 导入检定记录,根据excel配置文件和带有excel配置文件的目录
        /// </summary>
        /// <returns></returns>
        public bool ImportCalData()
        {
            // Any exception from parsing, lookup or saving lands in the catch below, so one bad
            // cell aborts the whole import before anything is saved, and the caller just sees
            // false.
            try
            {
                // LoadConfig returns true only when both the field mappings and the DUT type table
                // are non-empty, and the row helpers rely on that.
                if (LoadConfig())
                {
                    if (_DUTTypeConfigs != null && _DUTTypeConfigs.Count > 0)
                    { //导入配置文档给出的需要导入的数据
                        foreach (DUTTypeConfig config in _DUTTypeConfigs)
                        {
                            // Only type IDs 100100 and 100110 have importers; any other configured
                            // ID is skipped without error.
                            switch (config.DUTTypeID)
                            {
                                case 100100:
                                    ImportDialPressureGaugeRecord(config);
                                    break;
                                case 100110:
                                    ImportPrecisionPressureGaugeRecord(config);
                                    break;
                            }
                        }
                        // When no row produced a record, nothing is saved and false is returned.
                        if (Records.Count != 0)
                        {

                            // Records are saved and logged only after every configured sheet has
                            // been read; the message shows how many were saved.
                            if (CalibrationDataBAO.Save(Records))
                            {
                                CalibrationRecordHelper.AddCalRecordLog(Records, "LANG_SQLITEDB_IMPORT_EXCEL_DATAFILE");
                                ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString(@"LANG_MODULE_CERTIFICATE_IMPORTRECORD"), LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_IMPORTFINISH") + Records.Count.ToString() + LanguageHelper.Instance.GetString("HPCTASKIMPORTASSISTANT_TASKCOUNTS"));
                                return true;
                            }
                            else
                                return false;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ExceptionHelper.HandleException(ex);
                return false;
            }
        }
        /// <summary>
        /// Time-of-day text shared by the import loops and SetRecordCommonInfo. Each import method
        /// resets it to the current time and every record moves it forward, so CreateDate values
        /// within one sheet are spaced apart.
        /// </summary>
        string time = "";
        /// <summary>
        /// Reads one record per row of the dial gauge sheet, from FirstDataRow until MaxRow or the
        /// first row with no usable range. The electric-contact cell picks the UUT profile, the
        /// info type and the test data builder. The order of steps matters: SetCalibrationInfo
        /// reads the UUT profile set just before it, and SetRecordCommonInfo writes into the
        /// CalibrationInfo built earlier.
        /// </summary>
        private void ImportDialPressureGaugeRecord(DUTTypeConfig config)
        {
            time = DateTime.Now.ToLongTimeString().ToString();
            // FirstDataRow from the config is reduced by one before it is used as the row index
            // passed to the reader, so a value of 3 starts at index 2.
            for (int i = config.FirstDataRow - 1; i < MaxRow; i++)
            {
                CalibrationRecord record = new CalibrationRecord();
                record.TestConfiguration = null;//数据校验的时候会自动指派配置
                PressureGaugeInfo uutInfo;
                // Only the exact cell text 是 marks an electric contact gauge; a blank cell or any
                // other text gives a plain dial gauge.
                bool IsElectricContactGauge = GetRecordFieldValue(config.SheetName, KEY_ISELECTRICCONTACT, i) == "是";
                if (IsElectricContactGauge)
                {
                    record.UUTConfiguration = UUTProfileDAO.GetUUTProfile("C48082ED3C1742C6990FAB500E227320");
                    uutInfo = new ElectricContactPressureGaugeInfo();
                }
                else
                {
                    record.UUTConfiguration = UUTProfileDAO.GetUUTProfile("FA99E73604174A6496F8B9C0CCCCAA0C");
                    uutInfo = new DialPressureGaugeInfo();
                }
                record.UUTInfo = SetRecordDUTInfo(uutInfo, config, i);
                // An empty or unparsable range marks the end of the data: no record is added for
                // this row and later rows are not read.
                if (uutInfo.Range == null || uutInfo.Range.IsEmpty())
                    break;
                record.CalibrationInfo = SetCalibrationInfo(config, i, record);
                if (IsElectricContactGauge)
                    record.AsFoundData = SetElectricContactGaugeTestData(config, i, uutInfo);
                else
                {
                    record.AsFoundData = SetDialPressureGaugeTestData(config, i, uutInfo);
                }
                // Calculate must run before TestResult is copied into the calibration result.
                record.AsFoundData.Calculate();
                record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                SetRecordCommonInfo(record, config.SheetName, i);
                Records.Add(record);
            }
        }
        /// <summary>
        /// Same row loop as the dial gauge import, but with a single UUT profile and a 300-box flag
        /// that decides PrecisionGaugeType.
        /// </summary>
        private void ImportPrecisionPressureGaugeRecord(DUTTypeConfig config)
        {
            time = DateTime.Now.ToLongTimeString().ToString();
            // Reading ends at MaxRow or at the first row whose range is empty.
            for (int i = config.FirstDataRow - 1; i < MaxRow; i++)
            {
                CalibrationRecord record = new CalibrationRecord();
                record.TestConfiguration = null;//数据校验的时候会自动指派配置
                record.UUTConfiguration = UUTProfileDAO.GetUUTProfile("B36281BF2E8B411E974642D6615BB23D");
                PrecisionPressureGaugeInfo uutInfo = new PrecisionPressureGaugeInfo();
                record.UUTInfo = SetRecordDUTInfo(uutInfo, config, i);
                string is300Box = GetRecordFieldValue(config.SheetName, KEY_IS300BOXPRECISE, i);
                // Only the exact text 是 selects the 300-box type; anything else, including an
                // empty cell, gives the common type.
                uutInfo.PrecisionGaugeType = is300Box == "是" ? PrecisionPressureGaugeType.PrecisionGauge300Box : PrecisionPressureGaugeType.CommonPrecisionGauge;
                if (uutInfo.Range == null || uutInfo.Range.IsEmpty())
                    break;
                record.CalibrationInfo = SetCalibrationInfo(config, i, record);
                record.AsFoundData = SetPrecisionPressureGaugeTestData(config, i, uutInfo);
                record.AsFoundData.Calculate();
                record.CalibrationInfo.CalibrationResult = record.AsFoundData.TestResult;
                SetRecordCommonInfo(record, config.SheetName, i);

                Records.Add(record);
            }
        }
        /// <summary>
        /// Builds dial gauge test data. The set-point reader fills a profile and a flat list of
        /// readings into an intermediate DialPressureGauge_TestData, which is then converted into
        /// round-trip data for the JJG52_2013_TestIemData result. Each of the three check items
        /// passes only when its cell reads exactly 合格. Returns null without field mappings, a case
        /// LoadConfig rules out before any import.
        /// </summary>
        private JJG52_2013_TestIemData SetDialPressureGaugeTestData(DUTTypeConfig config, int row, PressureGaugeInfo uutInfo)
        {
            if (_RecordFields != null && _RecordFields.Count > 0)
            {
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                DialPressureGauge_TestData originalPressure = new DialPressureGauge_TestData(uutInfo as DialPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                ObservableCollection<DialPressureGaugeSetPointData> datas = new ObservableCollection<DialPressureGaugeSetPointData>();
                // The readers replace both profile and datas, which is why both are passed by ref.
                // They also assign the profile to originalPressure, so the JJG object built below
                // receives the filled profile.
                if (!EnableIndexData)
                    GetDialPressureGaugeSetPointDatasByString(config, row, uutInfo, originalPressure, ref profile, ref datas);
                else
                    GetDialPressureGaugeSetPointDatasByIndexData(config, row, uutInfo, originalPressure, ref profile, ref datas);
                originalPressure.SourcePressureData = datas;
                JJG52_2013_TestIemData testData = new JJG52_2013_TestIemData(originalPressure.UUTInfo, originalPressure.Profile,
                    GlobalParam.Instance.DialPressureGauge.Accuracy);
                // The conversion takes the flat ascending and descending readings in
                // SourcePressureData and needs both the intermediate object and the new testData.
                testData.PressureData = originalPressure.ConvertToRoundTripPressureData(testData);
                testData.TestItemOfAppearanceCheck = GetRecordFieldValue(config.SheetName, KEY_APPEARANCE, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIsPassZeroError = GetRecordFieldValue(config.SheetName, KEY_ZERO, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIndicatorSmothness = GetRecordFieldValue(config.SheetName, KEY_INDICATORSMOTHNESS, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                return testData;
            }
            return null;
        }
        /// <summary>
        /// Electric contact variant of the dial builder: only the profile type and the intermediate
        /// test data class differ, while the accuracy and the three pass/fail items are read the
        /// same way.
        /// </summary>
        private JJG52_2013_TestIemData SetElectricContactGaugeTestData(DUTTypeConfig config, int row, PressureGaugeInfo uutInfo)
        {
            if (_RecordFields != null && _RecordFields.Count > 0)
            {
                PressureCalibrationProfile profile = new ElectricContactPressureGaugeCalibrationProfile();
                ElectricContactPressureGauge_TestData originalPressure = new ElectricContactPressureGauge_TestData(uutInfo as ElectricContactPressureGaugeInfo, profile, GlobalParam.Instance.DialPressureGauge.Accuracy);
                ObservableCollection<DialPressureGaugeSetPointData> datas = new ObservableCollection<DialPressureGaugeSetPointData>();
                if (!EnableIndexData)
                    GetDialPressureGaugeSetPointDatasByString(config, row, uutInfo, originalPressure, ref profile, ref datas);
                else
                    GetDialPressureGaugeSetPointDatasByIndexData(config, row, uutInfo, originalPressure, ref profile, ref datas);
                originalPressure.SourcePressureData = datas;
                JJG52_2013_TestIemData testData = new JJG52_2013_TestIemData(originalPressure.UUTInfo, originalPressure.Profile,
                    GlobalParam.Instance.DialPressureGauge.Accuracy);
                testData.PressureData = originalPressure.ConvertToRoundTripPressureData(testData);
                testData.TestItemOfAppearanceCheck = GetRecordFieldValue(config.SheetName, KEY_APPEARANCE, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIsPassZeroError = GetRecordFieldValue(config.SheetName, KEY_ZERO, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIndicatorSmothness = GetRecordFieldValue(config.SheetName, KEY_INDICATORSMOTHNESS, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                return testData;
            }
            return null;
        }
        /// <summary>
        /// Precision gauge variant: it uses the precision-gauge accuracy from GlobalParam and
        /// returns JJG49_2013_TestData, with the same reading steps as the dial builders.
        /// </summary>
        private JJG49_2013_TestData SetPrecisionPressureGaugeTestData(DUTTypeConfig config, int row, PressureGaugeInfo uutInfo)
        {
            if (_RecordFields != null && _RecordFields.Count > 0)
            {
                PressureCalibrationProfile profile = new PressureCalibrationProfile();
                PrecisePressureGauge_TestData originalPressure = new PrecisePressureGauge_TestData(uutInfo as PrecisionPressureGaugeInfo, profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                ObservableCollection<DialPressureGaugeSetPointData> datas = new ObservableCollection<DialPressureGaugeSetPointData>();
                if (!EnableIndexData)
                    GetDialPressureGaugeSetPointDatasByString(config, row, uutInfo, originalPressure, ref profile, ref datas);
                else
                    GetDialPressureGaugeSetPointDatasByIndexData(config, row, uutInfo, originalPressure, ref profile, ref datas);
                originalPressure.SourcePressureData = datas;
                JJG49_2013_TestData testData = new JJG49_2013_TestData(originalPressure.UUTInfo, originalPressure.Profile, GlobalParam.Instance.PrecisionPressureGauge.Accuracy);
                testData.PressureData = originalPressure.ConvertToRoundTripPressureData(testData);
                testData.TestItemOfAppearanceCheck = GetRecordFieldValue(config.SheetName, KEY_APPEARANCE, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIsPassZeroError = GetRecordFieldValue(config.SheetName, KEY_ZERO, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                testData.TestItemOfIndicatorSmothness = GetRecordFieldValue(config.SheetName, KEY_INDICATORSMOTHNESS, row) == "合格" ? CalibrationRecordTestItemStatus.Pass : CalibrationRecordTestItemStatus.UnPass;
                return testData;
            }
            return null;
        }
        /// <summary>
        /// 修改[压力测试数据]，根据配置文件里面的定义字段
        /// </summary>
        /// <returns></returns>
        private void GetDialPressureGaugeSetPointDatasByString(DUTTypeConfig config, int row, PressureGaugeInfo uutInfo, TestDataBase testData, ref PressureCalibrationProfile profile, ref ObservableCollection<DialPressureGaugeSetPointData> datas)
        {
            // Reads the set points and four reading tables from the current record row. The point
            // list is a comma list such as "0,0.4,0.8", and each reading cell holds one array per
            // cycle separated by ';' (see GetCalibrationDataArr). An empty point list leaves
            // profile untouched and datas empty.
            datas = new ObservableCollection<DialPressureGaugeSetPointData>();
            string calPointlist = GetRecordFieldValue(config.SheetName, KEY_CALPOINTLIST, row);
            if (string.IsNullOrEmpty(calPointlist))
                return;
            // double.Parse throws on any non-numeric item, which aborts the whole import through
            // the catch in ImportCalData.
            List<double> pointList = calPointlist.Split(',').Select(t => double.Parse(t)).ToList();
            List<double[]> ascNotTappedValues = GetCalibrationDataArr(config.SheetName, KEY_ASCNOTTAPPEDVALUES, row);
            List<double[]> descNotTappedValues = GetCalibrationDataArr(config.SheetName, KEY_DESCNOTTAPPEDVALUES, row);
            List<double[]> ascTappedValues = GetCalibrationDataArr(config.SheetName, KEY_ASCTAPPEDVALUES, row);
            List<double[]> descTappedValues = GetCalibrationDataArr(config.SheetName, KEY_DESCTAPPEDVALUES, row);
            profile.Range = uutInfo.Range;
            profile.IsTapping = true;
            // Points at or above zero count as positive set points and points below zero as
            // negative ones, so "-0.1,0,0.5,1" gives 3 positive and 1 negative.
            profile.SetPointNumber = pointList.Where(t => t >= 0).Count();
            profile.NegativeSetPointNumber = pointList.Where(t => t < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // The cycle count comes from the ascending tapped table alone. The other three tables
            // must hold at least that many arrays, and every array must hold at least as many
            // values as there are points, or the indexing below throws.
            profile.Cycles = ascTappedValues.Count;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            for (int j = 0; j < pointList.Count; j++)
            {
                // Profile points are rounded to 7 decimals, while the per-reading points built
                // below keep the raw value.
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(pointList[j], 7));
                point.SequenceNumber = j + 1;
                profile.Points.Add(point);
            }
            testData.Profile = profile;
            // In each cycle, ascending readings are numbered 1..n and descending ones 2n-i, and
            // the descending list is appended in reverse. With 3 points, a cycle comes out as
            // sequence 1,2,3 (ascending at points 0,1,2) followed by 4,5,6 (descending at points
            // 2,1,0), so datas runs up and then back down.
            for (int j = 0; j < profile.Cycles; j++)
            {
                ObservableCollection<DialPressureGaugeSetPointData> datasiAsc = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> datasiDesc = new ObservableCollection<DialPressureGaugeSetPointData>();
                for (int i = 0; i < pointList.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo()
                    {
                        SequenceNumber = i + 1,
                        Unit = uutInfo.Range.Unit.ToString(),
                        SetPoint = pointList[i]
                    };
                    // Both readings of a point share one CalibrationPointInfo instance, which is
                    // assigned again through CalibrationPoint.
                    DialPressureGaugeSetPointData dataiAsc = new DialPressureGaugeSetPointData(testData, point);
                    DialPressureGaugeSetPointData dataiDesc = new DialPressureGaugeSetPointData(testData, point);
                    dataiAsc.SequenceNumber = i + 1;
                    dataiDesc.SequenceNumber = pointList.Count * 2 - i;
                    dataiAsc.CycleIndex = j + 1;
                    dataiDesc.CycleIndex = j + 1;
                    dataiAsc.CalibrationPoint = point;
                    dataiDesc.CalibrationPoint = point;
                    dataiAsc.RefValue = pointList[i];
                    dataiDesc.RefValue = pointList[i];
                    dataiAsc.NotTappedUUTValue = ascNotTappedValues[j][i];
                    dataiDesc.NotTappedUUTValue = descNotTappedValues[j][i];
                    dataiAsc.TappedUUTValue = ascTappedValues[j][i];
                    dataiDesc.TappedUUTValue = descTappedValues[j][i];
                    datasiAsc.Add(dataiAsc);
                    datasiDesc.Add(dataiDesc);
                }
                for (int i = 0; i < datasiAsc.Count; i++)
                {
                    datas.Add(datasiAsc[i]);
                }
                for (int i = datasiDesc.Count - 1; i > -1; i--)
                {
                    datas.Add(datasiDesc[i]);
                }
            }

        }
        /// <summary>
        /// 修改[压力测试数据]，根据配置文件单独建立的索引数据
        /// </summary>
        /// <returns></returns>
        private void GetDialPressureGaugeSetPointDatasByIndexData(DUTTypeConfig config, int row, PressureGaugeInfo uutInfo, TestDataBase testData, ref PressureCalibrationProfile profile, ref ObservableCollection<DialPressureGaugeSetPointData> datas)
        {
            // Index-data variant: the record row carries only a flag, whose text is searched for
            // in the index data sheet, and the block under it supplies the set points and
            // readings. An empty flag, or a flag that is not found, leaves datas empty and profile
            // untouched.
            datas = new ObservableCollection<DialPressureGaugeSetPointData>();
            string indexDataFlag = GetRecordFieldValue(config.SheetName, KEY_EXTERNALDATAINDEX, row);
            if (string.IsNullOrEmpty(indexDataFlag))
                return;
            NPOIValue indexCell = _ConfigExcel.FirstOrDefault(c => c.Value as string == indexDataFlag, SHEET_NAME_INDEX_DATA, -1, -1, -1, -1);
            // FirstOrDefault returns the default NPOIValue when no cell matches, so comparing with
            // default(NPOIValue) detects a missing flag.
            if (indexCell.Equals(default(NPOIValue)))
                return;
            //读取标识（3列/格/块），检定点，往程未扣点，返程未扣点，往程扣点，返程扣点
            List<double> pointList = new List<double>();
            List<double[]> ascNotTappedValues = new List<double[]>();
            List<double[]> descNotTappedValues = new List<double[]>();
            List<double[]> ascTappedValues = new List<double[]>();
            List<double[]> descTappedValues = new List<double[]>();
            // Data starts three rows below the flag cell and stops at the first empty cell in the
            // flag's column or at MaxRow. The four columns to its right hold, in order, ascending
            // not-tapped, descending not-tapped, ascending tapped and descending tapped readings.
            for (int rt = indexCell.Row + 3; rt < MaxRow; rt++)
            {
                string cell = _ConfigExcel.GetCellStrValue(SHEET_NAME_INDEX_DATA, rt, indexCell.Column);
                if (string.IsNullOrEmpty(cell))
                {
                    break;
                }
                double p1;
                // A non-numeric point cell is skipped without failing, but the reading cells of
                // the same row are still parsed with double.Parse, which throws on bad text.
                if (double.TryParse(cell, out p1))
                    pointList.Add(p1);
                cell = _ConfigExcel.GetCellStrValue(SHEET_NAME_INDEX_DATA, rt, indexCell.Column + 1);
                // Each non-empty reading cell adds one array to its list, so each list's length
                // follows the number of filled cells in that column.
                if (!string.IsNullOrEmpty(cell))
                    ascNotTappedValues.Add(cell.Split(',').Select(t => double.Parse(t)).ToArray());
                cell = _ConfigExcel.GetCellStrValue(SHEET_NAME_INDEX_DATA, rt, indexCell.Column + 2);
                if (!string.IsNullOrEmpty(cell))
                    descNotTappedValues.Add(cell.Split(',').Select(t => double.Parse(t)).ToArray());
                cell = _ConfigExcel.GetCellStrValue(SHEET_NAME_INDEX_DATA, rt, indexCell.Column + 3);
                if (!string.IsNullOrEmpty(cell))
                    ascTappedValues.Add(cell.Split(',').Select(t => double.Parse(t)).ToArray());
                cell = _ConfigExcel.GetCellStrValue(SHEET_NAME_INDEX_DATA, rt, indexCell.Column + 4);
                if (!string.IsNullOrEmpty(cell))
                    descTappedValues.Add(cell.Split(',').Select(t => double.Parse(t)).ToArray());
            }
            profile.Range = uutInfo.Range;
            profile.IsTapping = true;
            profile.SetPointNumber = pointList.Where(t => t >= 0).Count();
            profile.NegativeSetPointNumber = pointList.Where(t => t < 0).Count();
            profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // Cycles is again the number of ascending tapped arrays. From here on, the profile and
            // sequence building match the string-based reader, with readings taken as [j][i].
            profile.Cycles = ascTappedValues.Count;
            profile.DivisionMethod = CalibrationPointDivisionMethod.Symmetric;
            for (int j = 0; j < pointList.Count; j++)
            {
                CalibrationPointInfo point = new CalibrationPointInfo(DecimalDigitsRound.RoundDouble45(pointList[j], 7));
                point.SequenceNumber = j + 1;
                profile.Points.Add(point);
            }
            testData.Profile = profile;
            for (int j = 0; j < profile.Cycles; j++)
            {
                ObservableCollection<DialPressureGaugeSetPointData> datasiAsc = new ObservableCollection<DialPressureGaugeSetPointData>();
                ObservableCollection<DialPressureGaugeSetPointData> datasiDesc = new ObservableCollection<DialPressureGaugeSetPointData>();
                for (int i = 0; i < pointList.Count; i++)
                {
                    CalibrationPointInfo point = new CalibrationPointInfo()
                    {
                        SequenceNumber = i + 1,
                        Unit = uutInfo.Range.Unit.ToString(),
                        SetPoint = pointList[i]
                    };
                    DialPressureGaugeSetPointData dataiAsc = new DialPressureGaugeSetPointData(testData, point);
                    DialPressureGaugeSetPointData dataiDesc = new DialPressureGaugeSetPointData(testData, point);
                    dataiAsc.SequenceNumber = i + 1;
                    dataiDesc.SequenceNumber = pointList.Count * 2 - i;
                    dataiAsc.CycleIndex = j + 1;
                    dataiDesc.CycleIndex = j + 1;
                    dataiAsc.CalibrationPoint = point;
                    dataiDesc.CalibrationPoint = point;
                    dataiAsc.RefValue = pointList[i];
                    dataiDesc.RefValue = pointList[i];
                    dataiAsc.NotTappedUUTValue = ascNotTappedValues[j][i];
                    dataiDesc.NotTappedUUTValue = descNotTappedValues[j][i];
                    dataiAsc.TappedUUTValue = ascTappedValues[j][i];
                    dataiDesc.TappedUUTValue = descTappedValues[j][i];
                    datasiAsc.Add(dataiAsc);
                    datasiDesc.Add(dataiDesc);
                }
                for (int i = 0; i < datasiAsc.Count; i++)
                {
                    datas.Add(datasiAsc[i]);
                }
                for (int i = datasiDesc.Count - 1; i > -1; i--)
                {
                    datas.Add(datasiDesc[i]);
                }
            }
        }
        /// <summary>
        /// Splits a cell by ';' into cycles and each cycle by ',' into values, so "1,2;1.1,2.1"
        /// gives the arrays [1,2] and [1.1,2.1]. An empty or unmapped cell yields an empty list,
        /// and a non-numeric item throws.
        /// </summary>
        private List<double[]> GetCalibrationDataArr(string sheetName, string key, int row)
        {
            List<double[]> list = new List<double[]>();
            string cell = GetRecordFieldValue(sheetName, key, row);
            if (!string.IsNullOrEmpty(cell))
                list = cell.Split(';').Select(t => t.Split(',').Select(o => double.Parse(o)).ToArray()).ToList();
            return list;
        }
        /// <summary>
        /// Builds CalibrationInfo from the row: business type, dates, people, devices and
        /// standards, interval and lab conditions, plus norm data copied from the UUT profile. The
        /// caller must set UUTConfiguration first, and that profile needs at least one industry
        /// norm because the first is read with ElementAt(0). Without field mappings an empty
        /// CalibrationInfo is returned.
        /// </summary>
        private CalibrationInfo SetCalibrationInfo(DUTTypeConfig config, int row, CalibrationRecord calibrationRecord)
        {
            UUTConfiguration uutc = calibrationRecord.UUTConfiguration;
            if (_RecordFields != null && _RecordFields.Count > 0)
            {
                CalibrationInfo info = new CalibrationInfo();
                string sheetName = config.SheetName;
                string businessType = GetRecordFieldValue(sheetName, KEY_BUSINESSTYPE, row);
                info.BusinessType = GetBusinessType(businessType);
                DateTime calDate;
                // An unparsable calibration date leaves CalibrationDate at its default, while the
                // verification and received dates below are set to null explicitly.
                if (DateTime.TryParse(GetRecordFieldValue(sheetName, KEY_CALDATE, row), out calDate))
                    info.CalibrationDate = calDate;
                DateTime auditingDate;
                if (DateTime.TryParse(GetRecordFieldValue(sheetName, KEY_AUDITINGDATE, row), out auditingDate))
                    info.VerificationDate = auditingDate;
                else
                    info.VerificationDate = null;
                DateTime receivedDate;
                if (DateTime.TryParse(GetRecordFieldValue(sheetName, KEY_RECEIVEDATE, row), out receivedDate))
                    info.ReceivedDate = receivedDate;
                else
                    info.ReceivedDate = null;
                info.Verifier = GetRecordFieldValue(sheetName, KEY_VERIFIER, row);
                info.Auditor = GetRecordFieldValue(sheetName, KEY_AUDITOR, row);
                ObservableCollection<LabDevice> currentLabDevices = new ObservableCollection<LabDevice>();
                ObservableCollection<MeasurementStandardInfo> currentStandards = new ObservableCollection<MeasurementStandardInfo>();
                // GetStandardInfo replaces both collections; when no standard mapping was loaded,
                // they stay as the empty ones created here.
                GetStandardInfo(config, row, ref currentLabDevices, ref currentStandards);
                info.CalibrationDeviceList = currentLabDevices;
                info.MeasurementStandarList = currentStandards;
                int interval;
                // The interval is read as an int here, while SetRecordDUTInfo reads the same cell
                // as a byte, so a value such as 300 lands only in CalibrationInfo.
                if (int.TryParse(GetRecordFieldValue(sheetName, KEY_CALINTERVAL, row), out interval))
                    info.CalIntervalValue = interval;
                // The interval unit is always months, and the environment units are fixed to kPa
                // and ℃ whatever the sheet holds.
                info.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                info.CalIntervalTypes = CalibrationIntervalDateType.GetData();
                info.Atmosphere = GetRecordFieldValue(sheetName, KEY_ATMOSPHERE, row);
                info.AtmosphereUnit = "kPa";
                info.Temperature = GetRecordFieldValue(sheetName, KEY_TEMPERATURE, row);
                info.TemperatureUnit = "℃";
                info.Humidity = GetRecordFieldValue(sheetName, KEY_HUMIDITY, row);
                // The lab is the default lab of the logged-in user, not anything in the sheet.
                info.LabInfo = LaboratoryDAO.GetDefaultLaboratoryByVerifier(GlobalParam.Instance.LoginUser.NewUserID);
                info.CalibrationItemConfig = uutc.CalibrationItemList;
                info.IndustryNormCode = uutc.IndustryNorms.ElementAt(0).Code;
                info.IndustryNormName = uutc.IndustryNorms.ElementAt(0).Name;
                info.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in uutc.IndustryNorms)
                {
                    SerializableIndustryNorm sin = new SerializableIndustryNorm(item);
                    info.IndustryNormList.Add(sin);
                }
                return info;
            }
            else
                return new CalibrationInfo();
        }
        /// <summary>
        /// Resolves the reference devices and measurement standards for the row. IDs come from the
        /// sheet, and when either is blank the standard mapping fills it: first from a row whose
        /// range equals the DUT range, then from the first sorted rows whose range IsOverrideRange
        /// of it, stopping once both are filled. Both ID texts may list several IDs separated by
        /// ';'.
        /// </summary>
        private void GetStandardInfo(DUTTypeConfig config, int row, ref ObservableCollection<LabDevice> devices, ref ObservableCollection<MeasurementStandardInfo> mStandards)
        {
            if (_StandardInfos != null && _StandardInfos.Count > 0)
            {
                string deviceId = GetRecordFieldValue(config.SheetName, KEY_CALIBRATIONDEVICES, row);
                string stdId = GetRecordFieldValue(config.SheetName, KEY_MEASUREMENTSTANDARDS, row);
                if (string.IsNullOrEmpty(deviceId) || string.IsNullOrEmpty(stdId))
                {
                    // The DUT range is rebuilt from the input signal and unit cells as in
                    // SetRecordDUTInfo. The mapping list is then filtered to rows with at least
                    // one ID and sorted; because the second OrderBy is a stable re-sort, the final
                    // order is by upper bound, with ties kept in lower-bound order. The result
                    // replaces _StandardInfos for all later rows.
                    PressureRange range = GetRange(GetRecordFieldValue(config.SheetName, KEY_INPUTSIGNAL, row), GetRecordFieldValue(config.SheetName, KEY_UNIT, row));
                    //StandardInfos，从小到底
                    _StandardInfos = _StandardInfos.Where(t => !string.IsNullOrEmpty(t.MeasurementStandardID) || !string.IsNullOrEmpty(t.ReferanceDeviceID)).OrderBy(t => double.Parse(t.Range.Split('~').First())).OrderBy(t => double.Parse(t.Range.Split('~').Last())).ToList();
                    //查找匹配量程
                    StandardInfo satisfyStdInfo = _StandardInfos.Where(t => GetRange(t.Range, "MPa") == range).FirstOrDefault();
                    //标准的量程
                    //只有一个匹配量程，,我们的需求是，只有一个空的时候才更新，如果第一个有值就返回第一个值
                    if (string.IsNullOrWhiteSpace(deviceId))
                        deviceId = satisfyStdInfo.ReferanceDeviceID;
                    // Only IDs that are still blank are taken from the exact match. StandardInfo
                    // is a struct, so when nothing matches, satisfyStdInfo carries null IDs and
                    // the blanks stay blank.
                    if (string.IsNullOrWhiteSpace(stdId))
                        stdId = satisfyStdInfo.MeasurementStandardID;
                    // Fallback: walk the sorted mapping and take IDs from the first rows whose
                    // range IsOverrideRange the DUT range, until both are known. Mapping ranges
                    // are always read as MPa here.
                    foreach (StandardInfo item in _StandardInfos)
                    {
                        if (!string.IsNullOrEmpty(deviceId) && !string.IsNullOrEmpty(stdId))
                        {
                            break;
                        }
                        if (GetRange(item.Range, "MPa").IsOverrideRange(range))
                        {
                            if (string.IsNullOrEmpty(deviceId)) deviceId = item.ReferanceDeviceID;
                            if (string.IsNullOrEmpty(stdId)) stdId = item.MeasurementStandardID;
                        }
                    }
                }
                // Each ';'-separated device number is matched against DeviceNo in the full
                // configurable device list, which is fetched again for every number; unknown
                // numbers are skipped.
                ObservableCollection<LabDevice> _devices = new ObservableCollection<LabDevice>();
                if (!string.IsNullOrEmpty(deviceId))
                {
                    deviceId.Split(';').ToList().ForEach(t =>
                        {
                            LabDevice device = LabDeviceDAO.GetAllConfigurableDevices().Where(item => item.DeviceNo == t).FirstOrDefault();
                            if (device != null)
                                _devices.Add(device);
                        });
                }
                devices = _devices;
                ObservableCollection<MeasurementStandardInfo> _mStandards = new ObservableCollection<MeasurementStandardInfo>();
                if (!string.IsNullOrEmpty(stdId))
                {
                    stdId.Split(';').ToList().ForEach(t =>
                        {
                            // Standards are matched by SN in the same way, and unknown SNs are
                            // skipped.
                            MeasurementStandardInfo standardInfo = MeasurementStandarDAO.GetAllMeasurementStandard().Where(item => item.SN == t).FirstOrDefault();
                            if (standardInfo != null)
                                _mStandards.Add(standardInfo);
                        });
                }
                mStandards = _mStandards;
            }
        }
        /// <summary>
        /// Maps the business type cell: 检定 to Verification, 校准 to Calibration and 测试 to Test; empty
        /// or unknown text falls back to Verification.
        /// </summary>
        private BusinessType GetBusinessType(string businessType)
        {
            switch (businessType)
            {
                case "检定":
                    return BusinessType.Verification;
                case "校准":
                    return BusinessType.Calibration;
                case "测试":
                    return BusinessType.Test;
                default:
                    return BusinessType.Verification;
            }
        }
        /// <summary>
        /// Fills the record number, source, dates and operator, and needs CalibrationInfo to exist
        /// already. A blank record number is generated by SnHelper. CreateDate takes the day of the
        /// calibration date (or today when it does not parse) and the running time field moved
        /// forward by Random.Next(1, 5), which is 1 to 4 minutes; from 09:00:00, a 3-minute step
        /// gives 09:03:00 on that day.
        /// </summary>
        private void SetRecordCommonInfo(CalibrationRecord record, string sheetName, int row)
        {
            record.CalibrationInfo.RecordNo = GetRecordFieldValue(sheetName, KEY_RECORDNO, row);
            if (string.IsNullOrEmpty(record.CalibrationInfo.RecordNo))
                SnHelper.SetRecordNoForManualNewRecord(record);
            record.DataSource = CalRecordDataSource.DataFiles;
            DateTime calDate;
            if (!DateTime.TryParse(GetRecordFieldValue(sheetName, KEY_CALDATE, row), out calDate))
                calDate = DateTime.Now;
            // Convert.ToDateTime puts the time text onto today's date, and the "HH:mm:ss" format
            // keeps only its time of day.
            time = (Convert.ToDateTime(time) + TimeSpan.FromMinutes(new Random().Next(1, 5))).ToString("HH:mm:ss");
            record.CreateDate = Convert.ToDateTime(string.Format("{0} {1}", calDate.ToString("yyyy-MM-dd"), time));
            record.UpdateDate = record.CreateDate;
            // The operator comes from the running WPF application, which must implement IApp.
            IApp globalParam = Application.Current as IApp;
            record.Operator = globalParam.LoginUser;
        }
        /// <summary>
        /// Resolves a key for one row by finding the mapping row with that key. When that row is
        /// enabled and has a default value, the default wins; otherwise the cell in the mapped
        /// column letter is read. A key without a mapping row, or with neither a default nor a
        /// column, gives empty text.
        /// </summary>
        private string GetRecordFieldValue(string sheetName, string key, int row)
        {
            string value = string.Empty;
            // RecordField is a struct, so a missing key yields a default value with a null Key,
            // which the next check catches.
            RecordField recordField = _RecordFields.Where(t => t.Key == key).FirstOrDefault();
            if (!string.IsNullOrEmpty(recordField.Key))
            {
                if (recordField.Enable && !string.IsNullOrEmpty(recordField.DefaultValue))
                {
                    value = recordField.DefaultValue;
                }
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(recordField.Column))
                {
                    // The config stores the column as letters, which are converted to a numeric
                    // index for the reader.
                    var index = ExcelBuildingTool.ConvertColStringToIndex(recordField.Column);
                    value = _RecordExcel.GetCellStrValue(sheetName, row, index);
                }

            }
            return value;
        }
        /// <summary>
        /// 完成除校准间环境条件以外的设置
        /// </summary>
        /// <param name="uutInfo"></param>
        /// <param name="config"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private PressureGaugeInfo SetRecordDUTInfo(PressureGaugeInfo uutInfo, DUTTypeConfig config, int row)
        {
            // Copies the descriptive fields of the row into uutInfo and returns the same object.
            // The range built from the input signal and unit decides, in the callers, whether the
            // row counts as data at all. Each imported row gets a new UUTID.
            if (_RecordFields != null && _RecordFields.Count > 0)
            {
                string sheetName = config.SheetName;
                uutInfo.UUTName = GetRecordFieldValue(sheetName, KEY_DUTNAME, row);
                uutInfo.Customer = GetRecordFieldValue(sheetName, KEY_CUSTOMERNAME, row);
                uutInfo.Manufacturer = GetRecordFieldValue(sheetName, KEY_MANUFACTURERNAME, row);
                uutInfo.ConsignationNo = GetRecordFieldValue(sheetName, KEY_CONSIGNATIONNO, row);
                uutInfo.FactoryNo = GetRecordFieldValue(sheetName, KEY_FACTORYNO, row);
                uutInfo.SampleNo = GetRecordFieldValue(sheetName, KEY_SAMPLENO, row);
                uutInfo.Model = GetRecordFieldValue(sheetName, KEY_MODEL, row);
                string unit = GetRecordFieldValue(sheetName, KEY_UNIT, row);
                string inputSignal = GetRecordFieldValue(sheetName, KEY_INPUTSIGNAL, row);
                // "0~1.6" with unit "MPa" gives a range from 0 to 1.6 MPa, and a blank signal
                // gives PressureRange.Empty.
                uutInfo.Range = GetRange(inputSignal, unit);
                string accuracy = GetRecordFieldValue(sheetName, KEY_TOLERANCESPAN, row);
                // A numeric accuracy such as "1.6" becomes a verification-level accuracy with
                // FSPercent 1.6; empty or non-numeric text leaves Accuracy null.
                uutInfo.Accuracy = GetPressureAccuracy(accuracy);
                double resolution;
                if (double.TryParse(GetRecordFieldValue(sheetName, KEY_RESOLUTION, row), out resolution))
                    uutInfo.Resolution = resolution;
                int serviceCondition;
                // The service condition must be an integer code for ServiceConditionType; other
                // text leaves the property unchanged.
                if (int.TryParse(GetRecordFieldValue(sheetName, KEY_SERVICECONDITION, row), out serviceCondition))
                    uutInfo.ServiceCondition = ServiceConditionType.GetServiceConditionType(serviceCondition);
                uutInfo.ReserveNoOne = GetRecordFieldValue(sheetName, KEY_RESERVENO1, row);
                uutInfo.ReserveNoTwo = GetRecordFieldValue(sheetName, KEY_RESERVENO2, row);
                string sensorType = GetRecordFieldValue(sheetName, KEY_SENSORTYPE, row);
                uutInfo.SensorType = GetPressureSensorType(sensorType);
                uutInfo.WorkMeidum = GetRecordFieldValue(sheetName, KEY_WORKMEDIUM, row);
                // Stop pin is true only for the exact text 是.
                uutInfo.StopPin = GetRecordFieldValue(sheetName, KEY_SHOTPIN, row) == "是";
                uutInfo.InstallLocation = GetRecordFieldValue(sheetName, KEY_INSTALLLOCATION, row);
                uutInfo.InstallMode = GetRecordFieldValue(sheetName, KEY_INSTALLMODE, row);
                byte calInterval;
                // Parsed as a byte, so only values from 0 to 255 are accepted; anything else
                // leaves CalInterval unchanged.
                if (byte.TryParse(GetRecordFieldValue(sheetName, KEY_CALINTERVAL, row), out calInterval))
                    uutInfo.CalInterval = calInterval;
                uutInfo.CalIntervalDateType = CalibrationIntervalDateType.Months;
                DateTime receivedDate;
                if (DateTime.TryParse(GetRecordFieldValue(sheetName, KEY_RECEIVEDATE, row), out receivedDate))
                    uutInfo.ReceivedDate = receivedDate;
                // Type and classification come from the DUT type ID in the config, not from the
                // sheet.
                uutInfo.UUTType = UUTTypeHelper.GetUUTType(config.DUTTypeID);
                uutInfo.UUTID =Cal2Guid.NewGuid();
                uutInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            }
            return uutInfo;
        }
        /// <summary>
        /// Maps the sensor type cell: 表压 to G, 绝压 to A and 差压 to D; any other text, including
        /// empty, gives G.
        /// </summary>
        private PressureSensorType GetPressureSensorType(string sensorType)
        {
            switch (sensorType)
            {
                case "表压":
                    return PressureSensorType.G;
                case "绝压":
                    return PressureSensorType.A;
                case "差压":
                    return PressureSensorType.D;
                default:
                    return PressureSensorType.G;
            }
        }
        /// <summary>
        /// Returns null for empty or non-numeric text, so the caller may store a null accuracy.
        /// </summary>
        private PressureAccuracy GetPressureAccuracy(string accuracy)
        {
            if (!string.IsNullOrEmpty(accuracy))
            {
                double p1;
                if (double.TryParse(accuracy, out p1))
                {
                    return new PressureAccuracy { Type = AccuracyType.VerificationLevel, FSPercent = p1 };
                }
            }
            return null;
        }
        /// <summary>
        /// Parses "min~max" into a PressureRange. Text that does not split into exactly two parts
        /// gives PressureRange.Empty, while two parts that are not numbers throw from double.Parse.
        /// An unknown unit falls back to Unit.Empty instead of failing.
        /// </summary>
        private PressureRange GetRange(string range, string unit)
        {
            if (!string.IsNullOrEmpty(range))
            {
                range = range.Replace('~', '~');
                string[] s = range.Split('~');
                if (s.Length == 2)
                {
                    Unit u = Unit.GetUnit(unit) ?? Unit.Empty;
                    return new PressureRange(double.Parse(s[0]), double.Parse(s[1]), u);
                }
            }
            return PressureRange.Empty;
        }
        /// <summary>
        /// 方便与后续的更换，放规则放在配置里面，比如是否隔行读取，检定装置编号等
        /// </summary>
        /// <returns></returns>
        private bool LoadConfig()
        {
            // Reads three tables from the base config sheet. Each is found through a key cell
            // whose right neighbour holds a cell range, and rows are read from the range's first
            // to its last row inclusive, starting at its first column. A key that is missing, or
            // whose range does not parse, leaves its list null. Only the field and DUT type tables
            // are needed for a true result; the standard mapping is optional.
            bool result = false;
            string rangeCfgVal = TryLoadRangeConfigValue(KEY_RANGE_COLUMN_DATA);
            NPOIValue s1, s2;
            int columnIndex;
            if (NPOIValue.TryParseCellRange(rangeCfgVal, out s1, out s2))
            {
                _RecordFields = new List<RecordField>();
                for (int r = s1.Row; r <= s2.Row; r++)
                {
                    // Columns from the range start: key, record column letter, enable flag (only
                    // "1" counts as enabled) and default value.
                    var recordField = new RecordField();
                    columnIndex = s1.Column;
                    recordField.Key = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex);
                    recordField.Column = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 1);
                    recordField.Enable = (_ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 2) == "1") ? true : false;
                    recordField.DefaultValue = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 3);
                    _RecordFields.Add(recordField);
                }
            }
            rangeCfgVal = TryLoadRangeConfigValue(KEY_RANGE_STD_MAPPING);
            if (NPOIValue.TryParseCellRange(rangeCfgVal, out s1, out s2))
            {
                _StandardInfos = new List<StandardInfo>();
                for (int r = s1.Row; r <= s2.Row; r++)
                {
                    var stdInfo = new StandardInfo();
                    columnIndex = s1.Column;
                    stdInfo.Range = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex);
                    stdInfo.ReferanceDeviceID = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 1);
                    stdInfo.MeasurementStandardID = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 2);
                    // Rows whose range is not a "min~max" number pair are dropped, so double.Parse
                    // on both ends in GetStandardInfo always gets numbers.
                    if (Regex.IsMatch(stdInfo.Range, RangePattern))
                        _StandardInfos.Add(stdInfo);
                }
            }
            rangeCfgVal = TryLoadRangeConfigValue(KEY_RANGE_DUT_TYPE);
            if (NPOIValue.TryParseCellRange(rangeCfgVal, out s1, out s2))
            {
                _DUTTypeConfigs = new List<DUTTypeConfig>();
                for (int r = s1.Row; r <= s2.Row; r++)
                {
                    var dutType = new DUTTypeConfig();
                    columnIndex = s1.Column;
                    // The type ID and first row are parsed with int.Parse, so a blank or
                    // non-numeric cell inside the range throws and ImportCalData returns false.
                    dutType.DUTTypeID = int.Parse(_ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex));
                    dutType.SheetName = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 1);
                    dutType.FirstDataRow = int.Parse(_ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, r, columnIndex + 2));
                    _DUTTypeConfigs.Add(dutType);
                }
            }
            result = _RecordFields != null && _RecordFields.Count() != 0 && _DUTTypeConfigs != null && _DUTTypeConfigs.Count() != 0;
            return result;
        }
        /// <summary>
        /// Opens the config workbook and reports whether it has the base sheet. It must be called
        /// before ImportCalData, because _ConfigExcel is created only here. Returns false for an
        /// empty path or a missing file.
        /// </summary>
        public bool CheckConfigFile()
        {
            bool result = false;
            if (!string.IsNullOrEmpty(CalRecordConfigFilePath) && File.Exists(CalRecordConfigFilePath))
            {
                _ConfigExcel = new ExcelBuilderAdapter();
                _ConfigExcel.InitializeWorkbook(CalRecordConfigFilePath);
                result = _ConfigExcel.IsExistSheet(SHEET_NAME_BASE_DATA);

            }
            return result;
        }
        /// <summary>
        /// Opens the record workbook used by GetRecordFieldValue. Returns false for an empty path
        /// or a missing file, and does not check for any sheet.
        /// </summary>
        public bool CheckRecordFile()
        {
            bool result = false;
            if (!string.IsNullOrEmpty(CalRecordFilePath) && File.Exists(CalRecordFilePath))
            {
                _RecordExcel = new ExcelBuilderAdapter();
                _RecordExcel.InitializeWorkbook(CalRecordFilePath);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Finds the first cell in the base sheet whose value equals the key and returns the text
        /// of the cell to its right. Returns empty text when either the key cell or that neighbour
        /// is missing.
        /// </summary>
        private string TryLoadRangeConfigValue(string key)
        {
            var configNPOIValue = _ConfigExcel.FirstOrDefault(c => c.Value as string == key, SHEET_NAME_BASE_DATA, -1, -1, -1, -1);
            if (configNPOIValue.Equals(default(NPOIValue))) return "";
            else
            {
                string cellValue = _ConfigExcel.GetCellStrValue(SHEET_NAME_BASE_DATA, configNPOIValue.Row, configNPOIValue.Column + 1);
                if (string.IsNullOrEmpty(cellValue)) return "";
                else return cellValue;
            }
        }
        /// <summary>
        /// One row of the field mapping: the record key, the column letter in the record sheet,
        /// whether the default value overrides the cell, and the default itself.
        /// </summary>
        private struct RecordField
        {
            public string Key;
            public string Column;
            public bool Enable;
            public string DefaultValue;
        }
        /// <summary>
        /// One row of the standard mapping: a "min~max" range read as MPa, plus the ';'-separated
        /// device and standard IDs used for DUTs in that range.
        /// </summary>
        private struct StandardInfo
        {
            public string Range;
            public string ReferanceDeviceID;
            public string MeasurementStandardID;
        }
        /// <summary>
        /// One row of the DUT type table: the type ID that picks an importer, the record sheet to
        /// read, and the first data row as written in the config.
        /// </summary>
        private struct DUTTypeConfig
        {
            public int DUTTypeID;
            public string SheetName;
            public int FirstDataRow;
        }
    }
}
