/*
 * Turns a space temperature field calibration record into spreadsheet cell values (NPOIValue
 * entries of sheet, row, column and value) for a certificate template, and chooses which template
 * sheets to keep or delete. GetNPOIData starts from the base exporter's values. It appends unit,
 * customer, calibration, lab, norm and device details to the info sheet, plus result details for
 * JJG records only. It then adds as-found data to the Data1 sheet and as-left data to the Data2
 * sheet, each only when that data is present. Several builders are virtual and return empty lists
 * here, so subclasses can fill them. GetRemainingTemplateSheetNames picks one resource key from
 * the standard type, export type and test outcome, and GetDeletingTemplateSheetNames derives the
 * sheets to remove from it.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 空间温度场 导出数据的中间格式
    /// </summary>
    public class SpaceExportDataBase : ExportDataBase
    {
        #region SheetName

        /// <summary>
        /// Each constant is a language resource key, not a sheet name;
        /// ConvertLanguageResourceToSheetName maps keys to names. The SELVENO keys form the JJG
        /// group (see AllSheetNames_JJG).
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";
        private const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";
        private const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS";
        private const string SHEETNAME_SELVENO_RECORD_REPEATABILITY = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_REPEATABILITY";
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT";
        private const string SHEETNAME_SELVENO_RECORD_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL";
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL";
        private const string SHEETNAME_SELVENO_RECORD_40 = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_40";
        private const string SHEETNAME_SELVENO_CALCULATIONPROCESS = "LANG_TEMPLATES_SHEETNAME_SELVENO_CALCULATIONPROCESS";

        /// <summary>
        /// ADT keys are the group used when the record's standard type is not JJG (see
        /// AllSheetNames_ADT and the else branches below).
        /// </summary>
        private const string SHEETNAME_ADT_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE";
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS";
        private const string SHEETNAME_ADT_CERTIFICATE_REPEATABILITY = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_REPEATABILITY";
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT";
        private const string SHEETNAME_ADT_CERTIFICATE_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL";
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL";
        #endregion

        #region 属性

        /// <summary>
        /// Tags this exporter as the temperature field kind of export data.
        /// </summary>
        public override ExportDataType DataType
        {
            get { return ExportDataType.TemperatureField; }
        }

        /// <summary>
        /// Base values come first, then info-sheet values. Data1 is filled only when AsFoundData is
        /// non-null and Data2 only when AsLeftData is non-null, so a record holding only as-left
        /// data writes nothing to the Data1 sheet.
        /// </summary>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            var data = base.GetNPOIData(certificate);

            data.AddRange(GetInfo());
            if (CalRecord.AsFoundData != null) data.AddRange(GetData1());
            if (CalRecord.AsLeftData != null) data.AddRange(GetData2());

            return data;
        }

        //报告基本信息
        protected List<NPOIValue> GetInfo()
        {
            // Unit and calibration details are written for every standard, but the result info and
            // result data blocks are added only for JJG records.
            List<NPOIValue> data = new List<NPOIValue>();

            data.AddRange(GetInfo_UUTInfo());
            data.AddRange(GetInfo_CalibrationInfo());

            //证书
            if (CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                data.AddRange(GetInfo_CalibrationResultInfo());
                data.AddRange(GetInfo_CalibrationResultData());
            }


            return data;
        }
        //实物信息
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // Base info, index info and customer info are concatenated in this order; they write
            // to different columns (1 and 5) of the info sheet, so the order does not change which
            // cells are filled.
            data.AddRange(GetInfo_UUTInfo_UUTBaseInfo());
            data.AddRange(GetInfo_UUTInfo_UUTIndexInfo());
            data.AddRange(GetInfo_UUTInfo_CustomerInfo());

            return data;
        }

        /// <summary>
        /// Writes the unit's fields to column 1 of the info sheet on odd rows 1 to 33, then DUTNo
        /// on row 41, so rows 35 to 39 of that column stay unwritten here. Returns an empty list
        /// when UUTInfo is null.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            var uutInfo = CalRecord.UUTInfo;
            if (uutInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 1, 1, uutInfo.SequenceNumber));
                data.Add(new NPOIValue(InfoSheetName, 3, 1, uutInfo.UUTType));
                data.Add(new NPOIValue(InfoSheetName, 5, 1, uutInfo.UUTName));
                data.Add(new NPOIValue(InfoSheetName, 7, 1, uutInfo.Model));
                data.Add(new NPOIValue(InfoSheetName, 9, 1, uutInfo.FactoryNo));
                data.Add(new NPOIValue(InfoSheetName, 11, 1, uutInfo.SampleNo));
                data.Add(new NPOIValue(InfoSheetName, 13, 1, uutInfo.ConsignationNo));
                data.Add(new NPOIValue(InfoSheetName, 15, 1, uutInfo.Manufacturer));
                data.Add(new NPOIValue(InfoSheetName, 17, 1, uutInfo.ManufactureDate));
                data.Add(new NPOIValue(InfoSheetName, 19, 1, uutInfo.WorkMeidum));
                data.Add(new NPOIValue(InfoSheetName, 21, 1, uutInfo.Uncertainty));
                data.Add(new NPOIValue(InfoSheetName, 23, 1, uutInfo.EUncertainty));
                data.Add(new NPOIValue(InfoSheetName, 25, 1, uutInfo.Customer));
                data.Add(new NPOIValue(InfoSheetName, 27, 1, uutInfo.CustomerAddress));
                data.Add(new NPOIValue(InfoSheetName, 29, 1, uutInfo.InstallLocation));
                data.Add(new NPOIValue(InfoSheetName, 31, 1, uutInfo.ReserveNoOne));
                data.Add(new NPOIValue(InfoSheetName, 33, 1, uutInfo.ReserveNoTwo));
                data.Add(new NPOIValue(InfoSheetName, 41, 1, uutInfo.DUTNo));
            }
            return data;
        }
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // The cast yields null for any other UUTInfo type, and the block is empty either way,
            // so this returns an empty list unless a subclass overrides it.
            var uutInfo = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
            if (uutInfo != null)
            {

            }

            return data;
        }
        protected virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            var uutInfo = CalRecord.UUTInfo;
            // UUTInfo itself is not null-checked, so it must be set before this runs; only a
            // missing CustomerObject is skipped. Customer fields go to column 5, odd rows 3 to 19.
            var customer = uutInfo.CustomerObject;
            if (customer != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 5, customer.Name));
                data.Add(new NPOIValue(InfoSheetName, 5, 5, customer.Address));
                data.Add(new NPOIValue(InfoSheetName, 7, 5, customer.Contacts));
                data.Add(new NPOIValue(InfoSheetName, 9, 5, customer.Telephone));
                data.Add(new NPOIValue(InfoSheetName, 11, 5, customer.Website));
                data.Add(new NPOIValue(InfoSheetName, 13, 5, customer.Fax));
                data.Add(new NPOIValue(InfoSheetName, 15, 5, customer.Email));
                data.Add(new NPOIValue(InfoSheetName, 17, 5, customer.ZipCode));
                data.Add(new NPOIValue(InfoSheetName, 19, 5, customer.Remark));
            }

            return data;
        }
        //测量记录
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // The conclusion runs separately from the base info and fills row 59, which the base
            // info method leaves empty.
            data.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo());
            data.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion());
            data.AddRange(GetInfo_CalibrationInfo_ConfigInfo());
            data.AddRange(GetInfo_CalibrationInfo_CalibrationLabInfo());
            data.AddRange(GetInfo_CalibrationInfo_NormInfo());
            data.AddRange(GetInfo_CalibrationInfo_CalibrationDeviceList());

            return data;
        }
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();
            // All calibration base fields go to column 13 of the info sheet on odd rows from 3
            // upward. The row-59 conclusion slot in that sequence is filled by the Conclusion
            // method instead.
            var info = CalRecord.CalibrationInfo;
            if (info != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 13, info.RecordNo));
                // The certificate number, certificate result (row 41), certificate remark (row 55)
                // and business type name (row 57) come from this.Certificate rather than from
                // CalibrationInfo.
                data.Add(new NPOIValue(InfoSheetName, 5, 13, this.Certificate.CertNo));
                data.Add(new NPOIValue(InfoSheetName, 7, 13, info.ReceivedDate));
                data.Add(new NPOIValue(InfoSheetName, 9, 13, info.CalibrationDate));
                data.Add(new NPOIValue(InfoSheetName, 11, 13, info.VerificationDate));
                data.Add(new NPOIValue(InfoSheetName, 13, 13, info.ApproveDate));
                data.Add(new NPOIValue(InfoSheetName, 15, 13, info.CalIntervalValue));
                data.Add(new NPOIValue(InfoSheetName, 17, 13, info.CalIntervalDateTypeObject));
                data.Add(new NPOIValue(InfoSheetName, 19, 13, info.WordsOfCertificate));
                data.Add(new NPOIValue(InfoSheetName, 21, 13, info.DueDate));
                // Environment rows share one layout in both branches. Rows 23, 29 and 35 hold
                // value plus unit text, and rows 25, 31 and 37 hold the bare value. For example, a
                // humidity of 45 writes "45%RH" on row 29 and 45 on row 31.
                if (!info.IsEnvironmentRange)
                {
                    data.Add(new NPOIValue(InfoSheetName, 23, 13, info.Temperature + info.TemperatureUnit));
                    data.Add(new NPOIValue(InfoSheetName, 25, 13, info.Temperature));
                    data.Add(new NPOIValue(InfoSheetName, 29, 13, info.Humidity + "%RH"));
                    data.Add(new NPOIValue(InfoSheetName, 31, 13, info.Humidity));
                    data.Add(new NPOIValue(InfoSheetName, 35, 13, info.Atmosphere + info.AtmosphereUnit));
                    data.Add(new NPOIValue(InfoSheetName, 37, 13, info.Atmosphere));
                }
                else
                {
                    // With range values, a null range turns into a null string, so the
                    // concatenation leaves just the unit; a null humidity range writes "%RH" on
                    // row 29 and a null value on row 31.
                    data.Add(new NPOIValue(InfoSheetName, 23, 13, info.EnvitonmentTemperatureRange?.ToString() + info.TemperatureUnit));
                    data.Add(new NPOIValue(InfoSheetName, 25, 13, info.EnvitonmentTemperatureRange));
                    data.Add(new NPOIValue(InfoSheetName, 29, 13, info.EnvitonmentHumidityRange?.ToString() + "%RH"));
                    data.Add(new NPOIValue(InfoSheetName, 31, 13, info.EnvitonmentHumidityRange));
                    data.Add(new NPOIValue(InfoSheetName, 35, 13, info.EnvitonmentAtmosphereRange?.ToString() + info.AtmosphereUnit));
                    data.Add(new NPOIValue(InfoSheetName, 37, 13, info.EnvitonmentAtmosphereRange));
                }
                // Unit labels are written on rows 27, 33 and 39 whichever environment branch ran.
                data.Add(new NPOIValue(InfoSheetName, 27, 13, info.TemperatureUnit));
                data.Add(new NPOIValue(InfoSheetName, 33, 13, "%RH"));
                data.Add(new NPOIValue(InfoSheetName, 39, 13, info.AtmosphereUnit));
                data.Add(new NPOIValue(InfoSheetName, 41, 13, this.Certificate.CertResult));
                data.Add(new NPOIValue(InfoSheetName, 43, 13, info.Verifier));
                data.Add(new NPOIValue(InfoSheetName, 45, 13, info.Auditor));
                data.Add(new NPOIValue(InfoSheetName, 47, 13, info.Approver));
                data.Add(new NPOIValue(InfoSheetName, 49, 13, info.Remark));
                data.Add(new NPOIValue(InfoSheetName, 51, 13, info.InstallDate));
                data.Add(new NPOIValue(InfoSheetName, 53, 13, info.InstallPerson));
                data.Add(new NPOIValue(InfoSheetName, 55, 13, this.Certificate.CertRemark));
                data.Add(new NPOIValue(InfoSheetName, 57, 13, this.Certificate.BusinessType.TypeName));
                // The calibration date is also split into year, month and day on rows 61 to 63, so
                // a template can place each part in its own cell.
                DateTime calibrationDate = info.CalibrationDate;
                data.Add(new NPOIValue(InfoSheetName, 61, 13, calibrationDate.Year));
                data.Add(new NPOIValue(InfoSheetName, 62, 13, calibrationDate.Month));
                data.Add(new NPOIValue(InfoSheetName, 63, 13, calibrationDate.Day));
                // Rows 65 to 67 are written only when DueDate has a value. The value is turned
                // into text and parsed back; if parsing fails, TryParse leaves DateTime.MinValue,
                // which writes year 1, month 1, day 1.
                if (info.DueDate.HasValue)
                {
                    DateTime DueDate;
                    DateTime.TryParse(info.DueDate.ToString(), out DueDate);
                    data.Add(new NPOIValue(InfoSheetName, 65, 13, DueDate.Year));
                    data.Add(new NPOIValue(InfoSheetName, 66, 13, DueDate.Month));
                    data.Add(new NPOIValue(InfoSheetName, 67, 13, DueDate.Day));
                }
                // Fee, restricted condition and test solution name and code finish the column on
                // rows 69 to 75.
                data.Add(new NPOIValue(InfoSheetName, 69, 13, info.CalFee));
                data.Add(new NPOIValue(InfoSheetName, 71, 13, info.RestrictedCondition));
                data.Add(new NPOIValue(InfoSheetName, 73, 13, info.TestSolutionName));
                data.Add(new NPOIValue(InfoSheetName, 75, 13, info.TestSolutionCode));
            }
            return data;
        }
        /// <summary>
        /// Always adds exactly one value at row 59, column 13 of the info sheet. The text is the
        /// qualified resource string when TestResult is Pass and the unqualified string for any
        /// other status. It is an empty string when TestData is null.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            string result = string.Empty;
            if (CalRecord.TestData != null)
            {
                if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                {
                    result = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_QUALIFIED");
                }
                else
                {
                    result = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_UNQUALIFIED");
                }
            }

            data.Add(new NPOIValue(InfoSheetName, 59, 13, result));
            return data;

        }
        /// <summary>
        /// Hook for configuration values; returns an empty list here.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            return data;
        }
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            var info = CalRecord.CalibrationInfo;
            // CalibrationInfo is used without a null check, so it must be set. Lab fields go to
            // column 17, odd rows 3 to 27, and are skipped when LabInfo is null.
            var labInfo = info.LabInfo;
            if (labInfo != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 17, labInfo.Name));
                data.Add(new NPOIValue(InfoSheetName, 5, 17, labInfo.Address));
                data.Add(new NPOIValue(InfoSheetName, 7, 17, labInfo.Contacts));
                data.Add(new NPOIValue(InfoSheetName, 9, 17, labInfo.Telephone));
                data.Add(new NPOIValue(InfoSheetName, 11, 17, labInfo.ZipCode));
                data.Add(new NPOIValue(InfoSheetName, 13, 17, labInfo.Fax));
                data.Add(new NPOIValue(InfoSheetName, 15, 17, labInfo.Website));
                data.Add(new NPOIValue(InfoSheetName, 17, 17, labInfo.Email));
                data.Add(new NPOIValue(InfoSheetName, 19, 17, labInfo.CalPlace));
                data.Add(new NPOIValue(InfoSheetName, 21, 17, labInfo.GrantCertNo));
                data.Add(new NPOIValue(InfoSheetName, 23, 17, labInfo.ISOCertNo));
                data.Add(new NPOIValue(InfoSheetName, 25, 17, labInfo.LabCertNo));
                data.Add(new NPOIValue(InfoSheetName, 27, 17, labInfo.Remark));
            }
            return data;
        }
        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            var info = CalRecord.CalibrationInfo;
            // Each norm takes its own column, starting at 19. Norm i goes to column 19 + i on rows
            // 3 to 13, so three norms fill columns 19, 20 and 21. An eighth norm would reach
            // column 26, the first device column. A null or empty list writes nothing.
            var list = info.IndustryNormList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    data.Add(new NPOIValue(InfoSheetName, 3, 19 + i, list[i].Name));
                    data.Add(new NPOIValue(InfoSheetName, 5, 19 + i, list[i].Code));
                    data.Add(new NPOIValue(InfoSheetName, 7, 19 + i, list[i].ReleaseDate));
                    data.Add(new NPOIValue(InfoSheetName, 9, 19 + i, list[i].ImplementationDate));
                    data.Add(new NPOIValue(InfoSheetName, 11, 19 + i, list[i].Issuer));
                    data.Add(new NPOIValue(InfoSheetName, 13, 19 + i, list[i].Description));
                }
            }
            return data;
        }
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // Each calibration device takes its own column, starting at 26. Device i goes to
            // column 26 + i on odd rows 3 to 53, so the second device lands in column 27.
            var info = CalRecord.TemperatureCalibrationDeviceList;
            if (info != null && info.Count > 0)
            {
                for (int i = 0; i < info.Count; i++)
                {
                    data.Add(new NPOIValue(InfoSheetName, 3, 26 + i, info[i].DeviceName));
                    data.Add(new NPOIValue(InfoSheetName, 5, 26 + i, info[i].DeviceNo));
                    data.Add(new NPOIValue(InfoSheetName, 7, 26 + i, info[i].Manufacturer));
                    data.Add(new NPOIValue(InfoSheetName, 9, 26 + i, info[i].Model));
                    data.Add(new NPOIValue(InfoSheetName, 11, 26 + i, info[i].CertNo));
                    data.Add(new NPOIValue(InfoSheetName, 13, 26 + i, info[i].DueDate));
                    data.Add(new NPOIValue(InfoSheetName, 15, 26 + i, info[i].ManufactureDate));
                    // Row 17 gets the first non-empty value among Uncertainty, TempGrade and
                    // TempSensorUncertainty. Failing those, it gets the multimeter accuracy text
                    // with trailing newline characters trimmed. When none applies, no row-17 value
                    // is added for that device.
                    if (!string.IsNullOrEmpty(info[i].Uncertainty))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, info[i].Uncertainty));
                    else if (!string.IsNullOrEmpty(info[i].TempGrade))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, info[i].TempGrade));
                    else if (!string.IsNullOrEmpty(info[i].TempSensorUncertainty))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, info[i].TempSensorUncertainty));
                    else if (info[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, (info[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    // Rows 19 to 25 are written for every device, with no fallback between fields.
                    data.Add(new NPOIValue(InfoSheetName, 19, 26 + i, info[i].ExtendUncertainty));
                    data.Add(new NPOIValue(InfoSheetName, 21, 26 + i, info[i].LabDeviceNo));
                    data.Add(new NPOIValue(InfoSheetName, 23, 26 + i, info[i].CalDate));
                    data.Add(new NPOIValue(InfoSheetName, 25, 26 + i, info[i].Remark));
                    // Row 27 holds the range. Devices whose electric indicator is a multimeter
                    // measure indicator get its range text, trimmed of trailing newlines. All
                    // other devices get TempRange.
                    if (info[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        data.Add(new NPOIValue(InfoSheetName, 27, 26 + i, (info[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).MeasureRangeInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    else
                        data.Add(new NPOIValue(InfoSheetName, 27, 26 + i, info[i].TempRange));

                    // TempGrade and TempSensorUncertainty are also written to rows 29 and 31 on
                    // their own, even when one of them was already used on row 17.
                    data.Add(new NPOIValue(InfoSheetName, 29, 26 + i, info[i].TempGrade));
                    data.Add(new NPOIValue(InfoSheetName, 31, 26 + i, info[i].TempSensorUncertainty));
                    data.Add(new NPOIValue(InfoSheetName, 33, 26 + i, info[i].Multimeter_Measurement));
                    data.Add(new NPOIValue(InfoSheetName, 35, 26 + i, info[i].Multimeter_Source));
                    data.Add(new NPOIValue(InfoSheetName, 37, 26 + i, info[i].Multimeter_Other));
                    data.Add(new NPOIValue(InfoSheetName, 39, 26 + i, info[i].PressureController_Range));
                    data.Add(new NPOIValue(InfoSheetName, 41, 26 + i, info[i].PressureController_ControlVolatility));
                    data.Add(new NPOIValue(InfoSheetName, 43, 26 + i, info[i].PressureController_Other));
                    data.Add(new NPOIValue(InfoSheetName, 45, 26 + i, info[i].TraceabilityInstitution));
                    data.Add(new NPOIValue(InfoSheetName, 47, 26 + i, info[i].TraceabilityStandard));
                    data.Add(new NPOIValue(InfoSheetName, 49, 26 + i, info[i].STDTraceabilityStandard));
                    data.Add(new NPOIValue(InfoSheetName, 51, 26 + i, info[i].STDTraceabilityInstitution));
                    data.Add(new NPOIValue(InfoSheetName, 53, 26 + i, info[i].SocialPubSTDCertNo));
                }
            }

            return data;
        }

        /// <summary>
        /// Reached only for JJG records through GetInfo. It writes the business type name at row 3,
        /// column 39 and the failure content at row 3, column 41, and only when TestData is
        /// non-null.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            var testDataBase = TestData;
            if (testDataBase != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 39, this.Certificate.BusinessType.TypeName));
                data.Add(new NPOIValue(InfoSheetName, 3, 41, testDataBase.NoPassContent));
            }

            return data;
        }
        /// <summary>
        /// Hook for result data values; returns an empty list here.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            return data;
        }

        //数据1
        protected List<NPOIValue> GetData1()
        {
            // Data1 is the as-found set. GetData1 and GetData2 share the same two builders,
            // passing the record's as-found or as-left data together with the Data1 or Data2 sheet
            // name.
            List<NPOIValue> data = new List<NPOIValue>();

            data.AddRange(GetData1_TestItemInfo());
            data.AddRange(GetData1_TestDataInfo());

            return data;
        }
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            // AsFoundData is not null-checked here; GetNPOIData calls this only after confirming
            // it is non-null.
            return GetData_TestItemInfo(CalRecord.AsFoundData, Data1SheetName);
        }
        protected List<NPOIValue> GetData1_TestDataInfo()
        {
            return GetData_TestDataInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        //数据2
        protected List<NPOIValue> GetData2()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            data.AddRange(GetData2_TestItemInfo());
            data.AddRange(GetData2_TestDataInfo());

            return data;
        }
        protected List<NPOIValue> GetData2_TestItemInfo()
        {
            // Like the Data1 path, this depends on GetNPOIData having confirmed that AsLeftData is
            // non-null.
            return GetData_TestItemInfo(CalRecord.AsLeftData, Data2SheetName);
        }
        protected List<NPOIValue> GetData2_TestDataInfo()
        {
            return GetData_TestDataInfo(CalRecord.AsLeftData, Data2SheetName);
        }

        /// <summary>
        /// Writes the failure content of the given data set at row 2, column 8 of the given sheet.
        /// testDataBase must be non-null, since it is dereferenced directly.
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = new List<NPOIValue>();
            data.Add(new NPOIValue(sheetName, 2, 8, testDataBase.NoPassContent));

            return data;
        }

        /// <summary>
        /// Hook for per-point measurement values of a data set; returns an empty list here.
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> data = new List<NPOIValue>();
            return data;
        }

        #endregion
        /// <summary>获取封面-实物信息--类型索引信息  </summary>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps the base cover index values and adds nothing; the cast and empty block leave
            // the result unchanged for any UUTInfo type.
            List<NPOIValue> data = base.GetCoverInfo_UUTInfo_UUTIndexInfo();

            var uutInfo = CalRecord.UUTInfo as SpaceTemperatureFieldUUTInfo;
            if (uutInfo != null)
            {

            }

            return data;
        }

        protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> data = new List<NPOIValue>();

            // Unlike the info-sheet conclusion, which always writes a value, this writes nothing
            // when CalibrationInfo is null. Its result goes to the cover hide sheet at row 59,
            // column 13.
            var info = CalRecord.CalibrationInfo;
            if (info != null)
            {
                string result = string.Empty;
                // On the cover, calibration work always shows the calibration-conclusion text
                // whatever the test outcome. Other business types show qualified or unqualified,
                // or an empty string when TestData is null.
                if (info.BusinessType == BusinessType.Calibration)
                {
                    result = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CALIBRATIONCONCLUSION");
                }
                else if (CalRecord.TestData != null)
                {
                    if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                    {
                        result = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_QUALIFIED");
                    }
                    else
                    {
                        result = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_UNQUALIFIED");
                    }
                }

                data.Add(new NPOIValue(CoverHideSheetName, 59, 13, result));
            }
            return data;
        }
        /// <summary>
        /// Builds a new list of all 16 resource keys on each read: the 10 JJG keys plus the 6 ADT
        /// keys. GetDeletingTemplateSheetNames filters this list, so its order is the order of the
        /// deletion result.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                return new List<string>
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_RECORD,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL,
                    SHEETNAME_SELVENO_RECORD_AFAL,
                    SHEETNAME_SELVENO_RECORD_REPEATABILITY,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT,
                    
                    SHEETNAME_ADT_CERTIFICATE,
                    SHEETNAME_ADT_CERTIFICATE_REPEATABILITY,
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS,
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT,
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL,
                    SHEETNAME_ADT_CERTIFICATE_AFAL,
                    SHEETNAME_SELVENO_RECORD_40,
                    SHEETNAME_SELVENO_CALCULATIONPROCESS,
                };
            }
        }
        /// <summary>
        /// The 10 keys of the JJG group; with the 6 ADT keys they make up every entry in
        /// AllSheetNames.
        /// </summary>
        public List<string> AllSheetNames_JJG
        {
            get
            {
                return new List<string> 
                {
                    SHEETNAME_SELVENO_CERTIFICATE, 
                    SHEETNAME_SELVENO_NOTICE, 
                    SHEETNAME_SELVENO_RECORD,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS,
                    SHEETNAME_SELVENO_RECORD_AFAL,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL,
                    SHEETNAME_SELVENO_RECORD_REPEATABILITY,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT,
                    SHEETNAME_SELVENO_RECORD_40,
                    SHEETNAME_SELVENO_CALCULATIONPROCESS, 
                };
            }
        }
        /// <summary>
        /// The 6 keys of the ADT group, used when the standard type is not JJG.
        /// </summary>
        public List<string> AllSheetNames_ADT
        {
            get
            {
                return new List<string> 
                {
                    SHEETNAME_ADT_CERTIFICATE, 
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS,
                    SHEETNAME_ADT_CERTIFICATE_REPEATABILITY,
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT,
                    SHEETNAME_ADT_CERTIFICATE_AFAL,
                    SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL,
                };
            }
        }
        /// <summary>
        /// Returns one converted sheet name. For JJG records, a Certificate export keeps the
        /// certificate sheet when CalibrationResult is Pass and the notice sheet otherwise.
        /// CalculationProcess keeps the calculation process sheet. Record keeps the AFAL record
        /// sheet for as-found-and-as-left data and the plain record sheet otherwise. Any other
        /// export type falls back to the plain record sheet. For other standards only the data type
        /// matters, choosing the ADT AFAL or plain ADT certificate sheet. The hysteresis,
        /// repeatability and 40 keys are never returned here.
        /// </summary>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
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
                else if (info.ExportType.ID == SheetType.CalculationProcess.ID)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CALCULATIONPROCESS);
                }
                else if(info.ExportType.ID == SheetType.Record.ID)
                {
                    var testData = info.Record.TestData as SpaceTemperatureFieldTestDataBase;
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                    }
                    else
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                }
            }
            else
            {
                // Non-JJG records ignore the export type entirely; only TestDataType decides.
                var testData = info.Record.TestData as SpaceTemperatureFieldTestDataBase;
                if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL);
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
                }
            }
            
        }
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // The remaining list is computed first so that the deletion list never includes it.
            var remainingSheeNames = GetRemainingTemplateSheetNames(info);
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // Starts from all 16 keys, drops the other standard's group and any entry
                // contained in the remaining list, then converts the rest. For JJG the ADT filter
                // leaves the 10 JJG keys, and the flag passed is true.
                return ConvertLanguageResourceToSheetName(AllSheetNames.Where(t => !AllSheetNames_ADT.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(), true);

            }
            else
            {
                // For other standards, the JJG filter leaves the 6 ADT keys before the remaining
                // entries are removed, and the flag passed is false.
                return ConvertLanguageResourceToSheetName(AllSheetNames.Where(t => !AllSheetNames_JJG.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(), false);
            }
        }
        /// <summary>
        /// Appends one value per list item to data, moving down a single column from startRow by
        /// interval rows each time. Starting at row 3 with an interval of 2, three items land on
        /// rows 3, 5 and 7. An empty list adds nothing.
        /// </summary>
        protected void AddRange(List<NPOIValue>data,List<object>list, string sheetName, int startRow, int startColumn,int interval)
        {
            var row = startRow;
            foreach (var s in list)
            {
                data.Add(new NPOIValue(sheetName, row, startColumn, s));
                row += interval;
            }
        }
    }
}
