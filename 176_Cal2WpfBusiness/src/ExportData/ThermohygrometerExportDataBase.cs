/*
 * Turns a thermohygrometer calibration certificate into a flat list of NPOIValue cell writes for
 * an Excel template. Each write names a sheet, a row (second argument) and a column (third
 * argument), as AddRange passes them. GetNPOIData is the entry point: after the base class values
 * it appends the info-sheet values from GetInfo and, when as-found data exists, the data-sheet
 * values from GetData1. Each helper builds its own list from the inherited CalRecord, Certificate
 * and TestData members, and the callers join those lists in a fixed order. The sheet-name members
 * decide which template sheets are kept or deleted for an export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.ExportData;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.Calibration.Profiles.Thermohygrometer;
using Cal2.DomainModel.Calibration.TestData.Thermohygrometer;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Exporter for thermohygrometer certificates; its non-virtual helpers join the blocks in a
    /// fixed order, while the virtual ones let a subclass replace one block of cells without
    /// changing the others.
    /// </summary>
    public class ThermohygrometerExportDataBase : ExportDataBase
    {
        /// <summary>
        /// These are language resource keys, not literal sheet names; they become template sheet
        /// names only after passing through ConvertLanguageResourceToSheetName.
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";
        private const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";
        private const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";

        /// <summary>
        /// 设备类型
        /// </summary>
        public override ExportDataType DataType
        {
            // Identifies this exporter by the Thermohygrometer export type.
            get { return ExportDataType.Thermohygrometer; }
        }

        /// <summary>
        /// 获取NPOI的值。
        /// </summary>
        /// <param name="certificate">校准证书记录</param>
        /// <returns>NPOI执行的行列值</returns>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // Starts empty so that a missing certificate, calibration record or test data returns
            // an empty list instead of partial output.
            var data = new List<NPOIValue>();
            if (certificate == null || certificate.CalRecord == null || certificate.CalRecord.TestData == null)
            {
                return data;
            }
            // The base values come first; the helpers below read the inherited CalRecord and
            // Certificate members rather than the certificate parameter.
            data = base.GetNPOIData(certificate);
            // GetInfo runs even without as-found data, so the info sheet is filled for every
            // certificate that passes the null checks.
            data.AddRange(GetInfo());
          
            // The data sheet is filled only when as-found data exists; the cast to
            // ThermohygrometerTestData and the InitializeCollectionBinding call run before
            // GetData1 reads that data.
            if (CalRecord.AsFoundData != null)
            {
                (CalRecord.AsFoundData as ThermohygrometerTestData).InitializeCollectionBinding();
                data.AddRange(GetData1());
            }
           
            return data;
        }

        /// <summary>
        /// 信息页的导出数据。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo()
        {
            // Info-sheet order: device and customer details, then calibration details, then the
            // result blocks for JJG records only.
            var data = new List<NPOIValue>();
            data.AddRange(GetInfo_UUTInfo());
            data.AddRange(GetInfo_CalibrationInfo());
            //只有JJG需要以下部分
            if (CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                data.AddRange(GetInfo_CalibrationResultInfo());
                data.AddRange(GetInfo_CalibrationResultData());
            }
           
            return data;
        }

        #region 信息页

        /// <summary>
        /// 导出送检设备信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            // Joins three blocks kept in separate columns of the info sheet: base details in
            // column 1, indicator values in column 3 and customer details in column 5.
            var data = new List<NPOIValue>();
            data.AddRange(GetInfo_UUTInfo_UUTBaseInfo());
            data.AddRange(GetInfo_UUTInfo_UUTIndexInfo());
            data.AddRange(GetInfo_UUTInfo_CustomerInfo());
            return data;
        }

        /// <summary>
        /// 导出UUT基本信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            var data = new List<NPOIValue>();
            // Only a ThermohygrometerDUTInfo contributes here; a UUTInfo of any other type, or
            // null, leaves the list empty.
            ThermohygrometerDUTInfo dutInfo = CalRecord.UUTInfo as ThermohygrometerDUTInfo;
            if (dutInfo != null)
            {
                // Values go down column 1 on the odd rows from 1 to 43; the even rows between them
                // are not written.
                data.Add(new NPOIValue(InfoSheetName, 1, 1, dutInfo.SequenceNumber));
                data.Add(new NPOIValue(InfoSheetName, 3, 1, dutInfo.UUTType));
                data.Add(new NPOIValue(InfoSheetName, 5, 1, dutInfo.UUTName));
                data.Add(new NPOIValue(InfoSheetName, 7, 1, dutInfo.Model));
                data.Add(new NPOIValue(InfoSheetName, 9, 1, dutInfo.FactoryNo));
                data.Add(new NPOIValue(InfoSheetName, 11, 1, dutInfo.SampleNo));
                data.Add(new NPOIValue(InfoSheetName, 13, 1, dutInfo.ConsignationNo));
                data.Add(new NPOIValue(InfoSheetName, 15, 1, dutInfo.Manufacturer));
                data.Add(new NPOIValue(InfoSheetName, 17, 1, dutInfo.ManufactureDate));
                data.Add(new NPOIValue(InfoSheetName, 19, 1, dutInfo.Uncertainty));
                data.Add(new NPOIValue(InfoSheetName, 21, 1, dutInfo.EUncertainty));
                data.Add(new NPOIValue(InfoSheetName, 23, 1, dutInfo.Uncertainty2));
                data.Add(new NPOIValue(InfoSheetName, 25, 1, dutInfo.EUncertainty2));
                data.Add(new NPOIValue(InfoSheetName, 27, 1, dutInfo.Customer));
                data.Add(new NPOIValue(InfoSheetName, 29, 1, dutInfo.CustomerAddress));
                data.Add(new NPOIValue(InfoSheetName, 31, 1, dutInfo.InstallLocation));
                data.Add(new NPOIValue(InfoSheetName, 33, 1, dutInfo.ReserveNoOne));
                data.Add(new NPOIValue(InfoSheetName, 35, 1, dutInfo.ReserveNoTwo));
                data.Add(new NPOIValue(InfoSheetName, 37, 1, dutInfo.InstallMode));
                data.Add(new NPOIValue(InfoSheetName, 39, 1, dutInfo.ConnectionType));
                data.Add(new NPOIValue(InfoSheetName, 41, 1, dutInfo.OtherInformation));
                data.Add(new NPOIValue(InfoSheetName, 43, 1, dutInfo.DUTNo));
            }
            return data;
        }

        /// <summary>
        /// 导出UUT单元特性信息。
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            var data = new List<NPOIValue>();
          
                // Uses the same type test as the base-info block; indicator values go down column
                // 3 on the odd rows from 3 to 29.
                ThermohygrometerDUTInfo dutInfo = CalRecord.UUTInfo as ThermohygrometerDUTInfo;
                if (dutInfo != null)
                {
                    data.Add(new NPOIValue(InfoSheetName, 3, 3, dutInfo.ServiceCondition));

                    // Each measuring range is written whole and then split into lower value, upper
                    // value and unit; the null-conditional operators make those cells null instead
                    // of throwing when the range is missing.
                    data.Add(new NPOIValue(InfoSheetName, 5, 3, dutInfo.TemperatureMeasureRange));
                    data.Add(new NPOIValue(InfoSheetName, 7, 3, dutInfo.TemperatureMeasureRange?.Lower.Value.ToString()));
                    data.Add(new NPOIValue(InfoSheetName, 9, 3, dutInfo.TemperatureMeasureRange?.Upper.Value.ToString()));
                    data.Add(new NPOIValue(InfoSheetName, 11, 3, dutInfo.TemperatureMeasureRange?.Unit));
                    data.Add(new NPOIValue(InfoSheetName, 13, 3, dutInfo.HumidityMeasureRange));
                    data.Add(new NPOIValue(InfoSheetName, 15, 3, dutInfo.HumidityMeasureRange?.Lower.Value.ToString()));
                    data.Add(new NPOIValue(InfoSheetName, 17, 3, dutInfo.HumidityMeasureRange?.Upper.Value.ToString()));
                    data.Add(new NPOIValue(InfoSheetName, 19, 3, dutInfo.HumidityMeasureRange?.Unit));
                    data.Add(new NPOIValue(InfoSheetName, 21, 3, dutInfo.TemperatureDataDigits));
                    data.Add(new NPOIValue(InfoSheetName, 23, 3, dutInfo.HumidityDataDigits));
                    data.Add(new NPOIValue(InfoSheetName, 25, 3, dutInfo.FixedTemperatureToleranceValue));
                    data.Add(new NPOIValue(InfoSheetName, 27, 3, dutInfo.FixedHumidityToleranceValue));
                    data.Add(new NPOIValue(InfoSheetName, 29, 3, dutInfo.SegmentTolerance));
                }


            return data;
        }

        /// <summary>
        /// 导出客户信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            var data = new List<NPOIValue>();
            // CustomerObject is read from whatever UUTInfo type the record holds; with no customer
            // the whole block is skipped.
            var uutInfo = CalRecord.UUTInfo;
            var customer = uutInfo.CustomerObject;
            if (customer != null)
            {
                // Customer fields fill column 5 on the odd rows from 3 to 19.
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
        #endregion

        #region 校准记录信息

        /// <summary>
        /// 导出校准记录信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            // The base block and the conclusion block both write column 13: the base block uses
            // rows 41 and 42 for conclusion text and the conclusion block uses row 59.
            var data = new List<NPOIValue>();
            data.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo());
            data.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion());
            data.AddRange(GetInfo_CalibrationInfo_ConfigInfo());
            data.AddRange(GetInfo_CalibrationInfo_CalibrationLabInfo());
            data.AddRange(GetInfo_CalibrationInfo_NormInfo());
            // Norms and measurement standards both start at column 19, norms on rows 3 to 13 and
            // standards from row 28 down; devices start at column 26.
            data.AddRange(GetInfo_CalibrationInfo_CalibrationDeviceList());
            data.AddRange(GetInfo_MeasurementStandardInfo());
            return data;
        }

        /// <summary>
        /// 导出校准基本信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            var data = new List<NPOIValue>();
            var calibrationInfo = CalRecord.CalibrationInfo;
            // Without CalibrationInfo nothing in column 13 is written, including the certificate
            // number, which comes from Certificate.
            if (calibrationInfo != null)
            {
                // Every value in this block goes down column 13.
                data.Add(new NPOIValue(InfoSheetName, 3, 13, calibrationInfo.RecordNo));
                data.Add(new NPOIValue(InfoSheetName, 5, 13, Certificate.CertNo));
                data.Add(new NPOIValue(InfoSheetName, 7, 13, calibrationInfo.ReceivedDate));
                data.Add(new NPOIValue(InfoSheetName, 9, 13, calibrationInfo.CalibrationDate));
                data.Add(new NPOIValue(InfoSheetName, 11, 13, calibrationInfo.VerificationDate));
                data.Add(new NPOIValue(InfoSheetName, 13, 13, calibrationInfo.ApproveDate));
                data.Add(new NPOIValue(InfoSheetName, 15, 13, calibrationInfo.CalIntervalValue));
                data.Add(new NPOIValue(InfoSheetName, 17, 13, calibrationInfo.CalIntervalDateTypeObject));
               
                data.Add(new NPOIValue(InfoSheetName, 19, 13, calibrationInfo.WordsOfCertificate));
                data.Add(new NPOIValue(InfoSheetName, 21, 13, calibrationInfo.DueDate));
                // Environment conditions are written either as single values or as ranges, chosen
                // by IsEnvironmentRange; rows 23, 25, 29, 31, 35 and 37 are filled by both
                // branches.
                if (calibrationInfo.IsEnvironmentRange==false)
                {
                    // Single-value mode puts the value with its unit appended at row 23 and the
                    // bare value at row 25; humidity and atmosphere follow the same pattern at
                    // rows 29/31 and 35/37, with humidity always given the fixed text %RH.
                    data.Add(new NPOIValue(InfoSheetName, 23, 13, calibrationInfo.Temperature + calibrationInfo.TemperatureUnit));
                    data.Add(new NPOIValue(InfoSheetName, 25, 13, calibrationInfo.Temperature));
                    data.Add(new NPOIValue(InfoSheetName, 29, 13, calibrationInfo.Humidity + "%RH"));
                    data.Add(new NPOIValue(InfoSheetName, 31, 13, calibrationInfo.Humidity));
                    data.Add(new NPOIValue(InfoSheetName, 35, 13, calibrationInfo.Atmosphere + calibrationInfo.AtmosphereUnit));
                    data.Add(new NPOIValue(InfoSheetName, 37, 13, calibrationInfo.Atmosphere));
                }
                else
                {
                    // Range mode writes four consecutive rows per quantity: the range text plus
                    // unit, its Down bound, the range object and its Up bound (23 to 26, 29 to 32,
                    // 35 to 38). A null range leaves only the unit text in the first row and null
                    // in the other three.
                    data.Add(new NPOIValue(InfoSheetName, 23, 13, calibrationInfo.EnvitonmentTemperatureRange?.ToString() + calibrationInfo.TemperatureUnit));
                    data.Add(new NPOIValue(InfoSheetName, 24, 13, calibrationInfo.EnvitonmentTemperatureRange?.Down));
                    data.Add(new NPOIValue(InfoSheetName, 25, 13, calibrationInfo.EnvitonmentTemperatureRange));
                    data.Add(new NPOIValue(InfoSheetName, 26, 13, calibrationInfo.EnvitonmentTemperatureRange?.Up));
                    data.Add(new NPOIValue(InfoSheetName, 29, 13, calibrationInfo.EnvitonmentHumidityRange?.ToString() + "%RH"));
                    data.Add(new NPOIValue(InfoSheetName, 30, 13, calibrationInfo.EnvitonmentHumidityRange?.Down));
                    data.Add(new NPOIValue(InfoSheetName, 31, 13, calibrationInfo.EnvitonmentHumidityRange));
                    data.Add(new NPOIValue(InfoSheetName, 32, 13, calibrationInfo.EnvitonmentHumidityRange?.Up));
                    data.Add(new NPOIValue(InfoSheetName, 35, 13, calibrationInfo.EnvitonmentAtmosphereRange?.ToString() + calibrationInfo.AtmosphereUnit));
                    data.Add(new NPOIValue(InfoSheetName, 36, 13, calibrationInfo.EnvitonmentAtmosphereRange?.Down));
                    data.Add(new NPOIValue(InfoSheetName, 37, 13, calibrationInfo.EnvitonmentAtmosphereRange));
                    data.Add(new NPOIValue(InfoSheetName, 38, 13, calibrationInfo.EnvitonmentAtmosphereRange?.Up));
                }

                // The unit cells at rows 27, 33 and 39 are written in both modes.
                data.Add(new NPOIValue(InfoSheetName, 27, 13, calibrationInfo.TemperatureUnit));
                data.Add(new NPOIValue(InfoSheetName, 33, 13, "%RH"));
                data.Add(new NPOIValue(InfoSheetName, 39, 13, calibrationInfo.AtmosphereUnit));

                // The same conclusion lookup runs twice, with the flag true for row 41 and false
                // for row 42.
                data.Add(new NPOIValue(InfoSheetName, 41, 13, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true)));
                data.Add(new NPOIValue(InfoSheetName, 42, 13, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false)));
                data.Add(new NPOIValue(InfoSheetName, 43, 13, calibrationInfo.Verifier));
                data.Add(new NPOIValue(InfoSheetName, 45, 13, calibrationInfo.Auditor));
                data.Add(new NPOIValue(InfoSheetName, 47, 13, calibrationInfo.Approver));
                data.Add(new NPOIValue(InfoSheetName, 49, 13, calibrationInfo.Remark));
                data.Add(new NPOIValue(InfoSheetName, 51, 13, calibrationInfo.InstallDate));
                data.Add(new NPOIValue(InfoSheetName, 53, 13, calibrationInfo.InstallPerson));
                data.Add(new NPOIValue(InfoSheetName, 55, 13, Certificate.CertRemark));
                data.Add(new NPOIValue(InfoSheetName, 57, 13, Certificate.BusinessType.TypeName));
            

                // The calibration date is also split into year, month and day numbers on rows 61
                // to 63.
                data.Add(new NPOIValue(InfoSheetName, 61, 13, calibrationInfo.CalibrationDate.Year));
                data.Add(new NPOIValue(InfoSheetName, 62, 13, calibrationInfo.CalibrationDate.Month));
                data.Add(new NPOIValue(InfoSheetName, 63, 13, calibrationInfo.CalibrationDate.Day));
                // DueDate is converted through its string form. If DateTime.TryParse fails, time
                // keeps default(DateTime), so rows 65 to 67 receive 1, 1 and 1. When DueDate is
                // null these rows are not written.
                if (calibrationInfo.DueDate != null)
                {
                    DateTime time;
                    DateTime.TryParse(calibrationInfo.DueDate.ToString(), out time);
                    data.Add(new NPOIValue(InfoSheetName, 65, 13, time.Year));
                    data.Add(new NPOIValue(InfoSheetName, 66, 13, time.Month));
                    data.Add(new NPOIValue(InfoSheetName, 67, 13, time.Day));
                }

                // The remaining calibration fields continue down column 13 on rows 69 to 75.
                data.Add(new NPOIValue(InfoSheetName, 69, 13, calibrationInfo.CalFee));
                data.Add(new NPOIValue(InfoSheetName, 71, 13, calibrationInfo.RestrictedCondition));
                data.Add(new NPOIValue(InfoSheetName, 73, 13, calibrationInfo.TestSolutionName));
                data.Add(new NPOIValue(InfoSheetName, 75, 13, calibrationInfo.TestSolutionCode));
            }
            return data;
        }

        /// <summary>
        /// 校准记录信息-校准结论。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            var data = new List<NPOIValue>();
            // Row 59 of column 13 is always written: it holds the conclusion text when test data
            // exists and an empty string otherwise.
            string conclusion = string.Empty;
            if (CalRecord.TestData != null)
            {
                conclusion = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true);
            }

            data.Add(new NPOIValue(InfoSheetName, 59, 13,conclusion));
            return data;
        }

        /// <summary>
        /// 导出校准配置信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            var data = new List<NPOIValue>();
            // Only a ThermohygrometerCalibrationProfile supplies reading times and cycles, which
            // go to column 15 at rows 3 and 5; any other profile type writes nothing.
            var calProfile = TestData.Profile as ThermohygrometerCalibrationProfile;
            if (calProfile != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 15, calProfile.ReadingTimes));
                data.Add(new NPOIValue(InfoSheetName, 5, 15, calProfile.Cycles));
            }
            return data;
        }

        /// <summary>
        /// 导出校准实验室信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            var data = new List<NPOIValue>();
            var calibrationInfo = CalRecord.CalibrationInfo;
            var labInfo = calibrationInfo.LabInfo;
            // Lab details fill column 17 on the odd rows from 3 to 27 and are skipped when LabInfo
            // is null.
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

        /// <summary>
        /// 导出校准采用的工业标准信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            var data = new List<NPOIValue>();
            var calibrationInfo = CalRecord.CalibrationInfo;
            var calNormList = calibrationInfo.IndustryNormList;
            // A null or empty norm list writes nothing.
            if (calNormList != null && calNormList.Count > 0)
            {
                // Each industry norm gets its own column, starting at 19, with its fields on the
                // odd rows from 3 to 13; for example, two norms fill columns 19 and 20.
                for (int i = 0; i < calNormList.Count; i++)
                {
                    data.Add(new NPOIValue(InfoSheetName, 3, 19 + i, calNormList[i].Name));
                    data.Add(new NPOIValue(InfoSheetName, 5, 19 + i, calNormList[i].Code));
                    data.Add(new NPOIValue(InfoSheetName, 7, 19 + i, calNormList[i].ReleaseDate));
                    data.Add(new NPOIValue(InfoSheetName, 9, 19 + i, calNormList[i].ImplementationDate));
                    data.Add(new NPOIValue(InfoSheetName, 11, 19 + i, calNormList[i].Issuer));
                    data.Add(new NPOIValue(InfoSheetName, 13, 19 + i, calNormList[i].Description));
                }
            }
            return data;
        }

        /// <summary>
        /// 导出校准选用的设备列表。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            var data = new List<NPOIValue>();
            // Devices come from the temperature calibration device list, and each device gets
            // column 26 + i, so the third device lands in column 28.
            var calDeviceList = CalRecord.TemperatureCalibrationDeviceList;
            if (calDeviceList != null && calDeviceList.Count > 0)
            {
                for(int i=0;i<calDeviceList.Count;i++)
                {
                    data.Add(new NPOIValue(InfoSheetName, 3, 26 + i, calDeviceList[i].DeviceName));
                    data.Add(new NPOIValue(InfoSheetName, 5, 26 + i, calDeviceList[i].DeviceNo));
                    data.Add(new NPOIValue(InfoSheetName, 7, 26 + i, calDeviceList[i].Manufacturer));
                    data.Add(new NPOIValue(InfoSheetName, 9, 26 + i, calDeviceList[i].Model));
                    data.Add(new NPOIValue(InfoSheetName, 11, 26 + i, calDeviceList[i].CertNo));
                    data.Add(new NPOIValue(InfoSheetName, 13, 26 + i, calDeviceList[i].DueDate));
                    data.Add(new NPOIValue(InfoSheetName, 15, 26 + i, calDeviceList[i].ManufactureDate));
                    // Row 17 takes the first available accuracy text, tried in this order:
                    // Uncertainty, TempGrade, TempSensorUncertainty, a multimeter indicator's
                    // AccuracyInfo, then a dewpoint meter indicator's AccuracyInfo. If none
                    // applies, row 17 is not written for that device. Indicator texts lose any
                    // trailing characters of Environment.NewLine.
                    if (!string.IsNullOrEmpty(calDeviceList[i].Uncertainty))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, calDeviceList[i].Uncertainty));
                    else if (!string.IsNullOrEmpty(calDeviceList[i].TempGrade))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, calDeviceList[i].TempGrade));
                     else if(!string.IsNullOrEmpty(calDeviceList[i].TempSensorUncertainty))
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, calDeviceList[i].TempSensorUncertainty));
                      else if (calDeviceList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        data.Add(new NPOIValue(InfoSheetName, 17, 26 + i,( calDeviceList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                     else if (calDeviceList[i].TechnicalIndicatorManager.GetDewpointMeterTechnicalIndicator() is DewpointMeterTechnicalIndicator)
                            data.Add(new NPOIValue(InfoSheetName, 17, 26 + i, (calDeviceList[i].TechnicalIndicatorManager.GetDewpointMeterTechnicalIndicator() as DewpointMeterTechnicalIndicator).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    // Rows 19 to 25 are written for every device, whatever its kind.
                    data.Add(new NPOIValue(InfoSheetName, 19, 26 + i, calDeviceList[i].ExtendUncertainty));
                    data.Add(new NPOIValue(InfoSheetName, 21, 26 + i, calDeviceList[i].LabDeviceNo));
                    data.Add(new NPOIValue(InfoSheetName, 23, 26 + i, calDeviceList[i].CalDate));
                    data.Add(new NPOIValue(InfoSheetName, 25, 26 + i, calDeviceList[i].Remark));
         
                    // Row 27 holds the range, chosen in a different order from row 17: a dewpoint
                    // meter indicator is checked first and gives StandardRange, then a multimeter
                    // gives its trimmed MeasureRangeInfo, and any other device falls back to
                    // TempRange, so row 27 is always written.
                    if (calDeviceList[i].TechnicalIndicatorManager.GetDewpointMeterTechnicalIndicator() is DewpointMeterTechnicalIndicator )
                        data.Add(new NPOIValue(InfoSheetName, 27, 26 + i, calDeviceList[i].StandardRange));
                    else if (calDeviceList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        data.Add(new NPOIValue(InfoSheetName, 27, 26 + i, (calDeviceList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).MeasureRangeInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    else
                    data.Add(new NPOIValue(InfoSheetName, 27, 26 + i, calDeviceList[i].TempRange));
                    // TempGrade and TempSensorUncertainty also get their own rows, even when row
                    // 17 already shows one of them.
                    data.Add(new NPOIValue(InfoSheetName, 29, 26 + i, calDeviceList[i].TempGrade));
                    data.Add(new NPOIValue(InfoSheetName, 31, 26 + i, calDeviceList[i].TempSensorUncertainty));

                    // Multimeter, pressure controller and traceability fields follow on the odd
                    // rows from 33 to 53 for every device, whatever its kind.
                    data.Add(new NPOIValue(InfoSheetName, 33, 26 + i, calDeviceList[i].Multimeter_Measurement));
                    data.Add(new NPOIValue(InfoSheetName, 35, 26 + i, calDeviceList[i].Multimeter_Source));
                    data.Add(new NPOIValue(InfoSheetName, 37, 26 + i, calDeviceList[i].Multimeter_Other));

                    data.Add(new NPOIValue(InfoSheetName, 39, 26 + i, calDeviceList[i].PressureController_Range));
                    data.Add(new NPOIValue(InfoSheetName, 41, 26 + i, calDeviceList[i].PressureController_ControlVolatility));
                    data.Add(new NPOIValue(InfoSheetName, 43, 26 + i, calDeviceList[i].PressureController_Other));


                    data.Add(new NPOIValue(InfoSheetName, 45, 26 + i, calDeviceList[i].TraceabilityInstitution));
                    data.Add(new NPOIValue(InfoSheetName, 47, 26 + i, calDeviceList[i].TraceabilityStandard));
                    data.Add(new NPOIValue(InfoSheetName, 49, 26 + i, calDeviceList[i].STDTraceabilityStandard));
                    data.Add(new NPOIValue(InfoSheetName, 51, 26 + i, calDeviceList[i].STDTraceabilityInstitution));
                    data.Add(new NPOIValue(InfoSheetName, 53, 26 + i, calDeviceList[i].SocialPubSTDCertNo));

                }
            }
            return data;
        }

        /// <summary>
        /// 导出校准结果信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            var data = new List<NPOIValue>();
            var test = TestData;
            // Results go to row 3, columns 39 and 41, and only when TestData exists; GetInfo calls
            // this for JJG records only.
            if (test != null)
            {
                data.Add(new NPOIValue(InfoSheetName, 3, 39, Certificate.BusinessType.TypeName));
                data.Add(new NPOIValue(InfoSheetName, 3, 41, test.NoPassContent));
            }
            return data;
        }

        /// <summary>
        /// 导出校准结果数据。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Returns an empty list; because it is virtual, a subclass can add result data here,
            // and GetInfo includes it for JJG records only.
            var data = new List<NPOIValue>();
         
            return data;
        }
        /// <summary>
        /// 导出测量时溯源用标准信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetInfo_MeasurementStandardInfo()
        {
            var data = new List<NPOIValue>();
            var calibrationInfo = CalRecord.CalibrationInfo;
            // Measurement standards share the norm columns from 19 upward but sit lower on the
            // sheet; a null or empty list writes nothing.
            var calNormList = calibrationInfo.MeasurementStandarList;
            if (calNormList != null && calNormList.Count > 0)
            {
                // Fields sit at fixed offsets from row 28. For the first standard, Name lands at
                // row 28 and Remark at row 59, both in column 19, while rows such as 30, 33 and 35
                // are not written.
                int row = 28;
                int column = 19;
                for (int i = 0; i < calNormList.Count; i++)
                {
                    data.Add(new NPOIValue(InfoSheetName, row, column + i, calNormList[i].Name));
                    data.Add(new NPOIValue(InfoSheetName, row + 1, column + i, calNormList[i].EnName));
                    data.Add(new NPOIValue(InfoSheetName, row + 3, column + i, calNormList[i].CertNo));
                    data.Add(new NPOIValue(InfoSheetName, row + 4, column + i, calNormList[i].CertNoP));
                    data.Add(new NPOIValue(InfoSheetName, row + 6, column + i, calNormList[i].SN));
                    data.Add(new NPOIValue(InfoSheetName, row + 8, column + i, calNormList[i].State));
                    data.Add(new NPOIValue(InfoSheetName, row + 10, column + i, calNormList[i].Range));
                    data.Add(new NPOIValue(InfoSheetName, row + 12, column + i, calNormList[i].Accuracy));
                    data.Add(new NPOIValue(InfoSheetName, row + 14, column + i, calNormList[i].AssessUnit));
                    data.Add(new NPOIValue(InfoSheetName, row + 15, column + i, calNormList[i].BeAssessUnit));
                  
                    data.Add(new NPOIValue(InfoSheetName, row + 17, column + i, calNormList[i].ApprovalAuthority));
                    data.Add(new NPOIValue(InfoSheetName, row + 19, column + i, calNormList[i].ProfessionalField));
                    data.Add(new NPOIValue(InfoSheetName, row + 21, column + i, calNormList[i].PersonInCharge));
                    data.Add(new NPOIValue(InfoSheetName, row + 23, column + i, calNormList[i].MaintainDepartment));
                    data.Add(new NPOIValue(InfoSheetName, row + 25, column + i, calNormList[i].DueDate));
                    data.Add(new NPOIValue(InfoSheetName, row + 26, column + i, calNormList[i].DueDateP));
                    data.Add(new NPOIValue(InfoSheetName, row + 28, column + i, calNormList[i].IssueDate));
                    data.Add(new NPOIValue(InfoSheetName, row + 29, column + i, calNormList[i].IssueDateP));
                    data.Add(new NPOIValue(InfoSheetName, row + 31, column + i, calNormList[i].Remark));
                }
            }
            return data;
        }

        #endregion

        #region 数据页1

        /// <summary>
        ///  导出数据1。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetData1()
        {
            // The as-found data goes to Data1SheetName, first as item metadata and then as test
            // values.
            var data = new List<NPOIValue>();
            data.AddRange(GetData1_TestItemInfo());
           data.AddRange(GetData1_TestDataInfo());
            return data;
        }
      
        /// <summary>
        /// 导出数据1-测试项元数据。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            // Passes the as-found data and the first data sheet to the generic method, so an
            // override of GetData_TestItemInfo applies here as well.
            return GetData_TestItemInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        /// <summary>
        /// 导出数据1-测试数据。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected List<NPOIValue> GetData1_TestDataInfo()
        {
            // Passes the as-found data and first data sheet to the virtual GetData_TestDataInfo,
            // which returns nothing unless overridden.
            return GetData_TestDataInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        /// <summary>
        /// 导出测试项元数据。
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        /// <param name="sheetName">sheet名字</param>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Writes the test data's NoPassContent to row 2, column 9 of the given sheet;
            // testDataBase must not be null, and GetNPOIData checks AsFoundData before reaching
            // this point.
            var data = new List<NPOIValue>();
            data.Add(new NPOIValue(sheetName, 2, 9, testDataBase.NoPassContent));
            return data;
        }

        /// <summary>
        ///  导出数据1-测试数据。
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        /// <param name="sheetName">sheet名字</param>
        /// <returns>NPOI执行的行列值</returns>
        protected virtual List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Returns an empty list; because it is virtual, a subclass can override it to place
            // measured values on the given sheet.
            var data = new List<NPOIValue>();
    
            return data;
        }
        #endregion

        #region 封面
        /// <summary>
        /// 封面信息-送检设备信息-单元特性信息。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            //温度的量程
            List<NPOIValue> CoverInfo_UUTInfo_UUTIndexInfo = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            // Starts from the base cover values. Only when UUTInfo is a TemperatureUUTInfo with a
            // MeasureRange does it add the range, lower, upper and unit to the hidden cover sheet
            // at column 3, rows 5 to 11; otherwise the base list comes back unchanged.
            TemperatureUUTInfo dutInfo = CalRecord.UUTInfo as TemperatureUUTInfo;
            if (dutInfo != null)
            {
                if (dutInfo.MeasureRange != null)
                {
                    CoverInfo_UUTInfo_UUTIndexInfo.Add(new NPOIValue(CoverHideSheetName, 5, 3, dutInfo.MeasureRange));
                    CoverInfo_UUTInfo_UUTIndexInfo.Add(new NPOIValue(CoverHideSheetName, 7, 3, dutInfo.MeasureRange.Lower));
                    CoverInfo_UUTInfo_UUTIndexInfo.Add(new NPOIValue(CoverHideSheetName, 9, 3, dutInfo.MeasureRange.Upper));
                    CoverInfo_UUTInfo_UUTIndexInfo.Add(new NPOIValue(CoverHideSheetName, 11, 3, dutInfo.MeasureRange.Unit));
                }
            }
            return CoverInfo_UUTInfo_UUTIndexInfo;
        }
        #region 校准记录信息

        /// <summary>
        /// 校准记录信息-校准结论。
        /// </summary>
        /// <returns>NPOI执行的行列值</returns>
        protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            var data = new List<NPOIValue>();
            string conclusion = string.Empty;
            // The localized calibration-conclusion text is used only when the record's business
            // type is Calibration; every other type writes an empty string.
            if (CalRecord.CalibrationInfo.BusinessType == BusinessType.Calibration)
            {
                conclusion = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CALIBRATIONCONCLUSION");
            }

            // Row 59 of column 13 on the hidden cover sheet is written in every case, the same
            // cell position the info-sheet conclusion block uses.
            data.Add(new NPOIValue(CoverHideSheetName, 59, 13, conclusion));
            return data;
        }
        #endregion

        #endregion
        /// <summary>
        /// 支持的导出模板的Sheet名称。
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // A new list of the three resource keys is built on every read, so a caller that
                // changes it does not affect later reads.
                return new List<string>
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_RECORD,
                };
            }
        }
        public List<string> AllSheetNames_JJG
        {
            get
            {
                // Holds the same three keys in the same order as AllSheetNames, also built fresh
                // on each read.
                return new List<string>
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_RECORD
                };
            }
        }

        /// <summary>
        /// 获取需要保留的证书相关Sheet名称。
        /// </summary>
        /// <param name="info">证书导出的信息</param>
        /// <returns>需要保留的Sheet名称</returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // 保留的Sheet名称
            // 证书/记录 合格/不合格
            if (info.ExportType.ID == SheetType.Certificate.ID)
            {
                //合格证书
                if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                {
                    // Certificate exports keep the certificate sheet when the recorded calibration
                    // result carries the Pass status ID.
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                }
                //不合格通知书
                else
                {
                    // Any status other than Pass selects the notice sheet instead; export types
                    // other than Certificate skip both branches and keep the record sheet.
                    return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                }
            }

            //原始记录
            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
        }

        /// <summary>
        /// 获取需要删除Sheet名称。
        /// </summary>
        /// <param name="info">证书导出的信息</param>
        /// <returns>需要删除的Sheet名称</returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // First computes the kept sheets, then takes the keys from AllSheetNames that the
            // returned list does not contain and converts them with the flag set to true; the
            // result lists the sheets to delete.
            var remainingSheeNames = GetRemainingTemplateSheetNames(info);
            return ConvertLanguageResourceToSheetName(AllSheetNames.Where(t => !remainingSheeNames.Contains(t)).ToList(), true);
        }

        /// <summary>
        /// 添加模板数据。
        /// </summary>
        /// <param name="data">模板数据</param>
        /// <param name="list">值列表</param>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="startRow">起始行</param>
        /// <param name="startColumn">起始列</param>
        /// <param name="interval">行间隔</param>
        protected void AddRange(List<NPOIValue> data, List<object> list, string sheetName, int startRow, int startColumn, int interval)
        {
            // Places the items down one column, starting at startRow and stepping interval rows
            // each time; for example, startRow 5, interval 2 and three items give rows 5, 7 and 9
            // in startColumn. An empty list adds nothing.
            var row = startRow;
            foreach (var item in list)
            {
                data.Add(new NPOIValue(sheetName, row, startColumn, item));
                row += interval;
            }
        }
    }
}
