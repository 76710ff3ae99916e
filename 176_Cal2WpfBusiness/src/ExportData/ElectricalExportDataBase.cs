/*
 * Collects the spreadsheet replacement values for an electrical calibration export and decides
 * which template sheets are kept or deleted. GetNPOIData starts from the base class's list and
 * appends three groups: Info, Data1 and Data2. Each group is a chain of small methods that each
 * return a fresh list of NPOIValue entries, built from a sheet name, two numbers and a value.
 * Several of these methods are empty virtual hooks that return nothing here. All of them read
 * shared state inherited from the base class (CalRecord, Certificate, TestData). Sheet selection
 * runs in two steps: GetRemainingTemplateSheetNames picks the sheet to keep from the standard
 * type, export type and result, and GetDeletingTemplateSheetNames then marks every other name in
 * the same sheet family for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Concrete electrical exporter. Several parts of the output (UUT index info, result data,
    /// per-sheet test item and test data) come only from subclasses that override the empty virtual
    /// methods; without overrides those parts add no entries.
    /// </summary>
    public class ElectricalExportDataBase :ExportDataBase
    {
        #region const

        /// <summary>
        /// These four constants are language resource keys, not literal sheet names. They pass
        /// through ConvertLanguageResourceToSheetName before they are used as real sheet names,
        /// while AllSheetNames carries them in their raw key form.
        /// </summary>
        public const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";
        public const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";
        public const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";
        public const string SHEETNAME_ADT_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE";
        #endregion
        #region DataType

        /// <summary>
        /// Reports Electrical as this exporter's data type, overriding the base class's abstract or
        /// virtual value.
        /// </summary>
        public override ExportDataType DataType
        {
            get { return ExportDataType.Electrical; }
        }
        #endregion
        #region Sheet

        /// <summary>
        /// Unlike the resource-key constants above, these four sheet names are fixed literals;
        /// every Info-group entry below is addressed to "Info", and Data1/Data2 are the targets
        /// passed to the test-data hooks.
        /// </summary>
        public override string InfoSheetName
        {
            get { return "Info"; }
        }
        public override string Data1SheetName
        {
            get { return "Data1"; }
        }
        public override string Data2SheetName
        {
            get { return "Data2"; }
        }
        public override string InitialSheetName
        {
            get { return "Initial"; }
        }
        #endregion

        //Data

        #region 替换值

        /// <summary>
        /// 获取替换值
        /// </summary>
        /// <param name="certificate">证书</param>
        /// <returns>替换值</returns>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // The base class's entries come first and this class's groups are appended after them,
            // in the order Info, Data1, Data2; the list returned is the base list extended in
            // place.
            List<NPOIValue> nPOIData = base.GetNPOIData(certificate);

            nPOIData.AddRange(GetInfo());
            nPOIData.AddRange(GetData1());
            nPOIData.AddRange(GetData2());

            return nPOIData;
        }

        #region Info

        /// <summary>
        /// 获取其他替换值
        /// </summary>
        /// <returns>其他替换值</returns>
        protected List<NPOIValue> GetInfo()
        {
            // Sections are gathered in a fixed order; each helper builds its own new list and
            // returns an empty one when its source object is missing, so a missing section simply
            // contributes nothing.
            List<NPOIValue> info = new List<NPOIValue>();

            info.AddRange(GetInfo_UUTInfo());
            info.AddRange(GetInfo_CalibrationInfo());
            info.AddRange(GetInfo_CalibrationResultInfo());
            info.AddRange(GetInfo_CalibrationResultData());
            info.AddRange(GetInfo_MeasurementStandardInfo());

            return info;
        }

        #region UUT

        /// <summary>
        /// 获取UUTInfo
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            list.AddRange(GetInfo_UUTInfo_UUTBaseInfo());
            list.AddRange(GetInfo_UUTInfo_UUTIndexInfo());
            list.AddRange(GetInfo_UUTInfo_CustomerInfo());

            return list;
        }

        /// <summary>
        /// 获取UUTBaseInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // When CalRecord.UUTInfo is null, no base UUT entries are written at all; every field
            // below shares the same second number (1) and differs only in the first number.
            UUTBaseInfo ui = CalRecord.UUTInfo;
            if (ui != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 1, ui.UUTType));
                // A UUT with no category gets the localized default category text instead of a
                // null cell value, so the template cell is never left holding a category name of
                // null.
                list.Add(new NPOIValue(InfoSheetName, 4, 1, ui.Catagory == null ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : ui.Catagory.Name));
                list.Add(new NPOIValue(InfoSheetName, 5, 1, ui.UUTName));
                list.Add(new NPOIValue(InfoSheetName, 7, 1, ui.Model));
                list.Add(new NPOIValue(InfoSheetName, 9, 1, ui.FactoryNo));
                list.Add(new NPOIValue(InfoSheetName, 11, 1, ui.SampleNo));
                list.Add(new NPOIValue(InfoSheetName, 13, 1, ui.ConsignationNo));
                list.Add(new NPOIValue(InfoSheetName, 15, 1, ui.Manufacturer));
                list.Add(new NPOIValue(InfoSheetName, 17, 1, ui.ManufactureDate));
                list.Add(new NPOIValue(InfoSheetName, 19, 1, ui.WorkMeidum));
                list.Add(new NPOIValue(InfoSheetName, 21, 1, ui.Uncertainty));
                list.Add(new NPOIValue(InfoSheetName, 22, 1, ui.EUncertainty));
                list.Add(new NPOIValue(InfoSheetName, 23, 1, ui.Customer));
                list.Add(new NPOIValue(InfoSheetName, 24, 1, ui.CustomerAddress));
                list.Add(new NPOIValue(InfoSheetName, 25, 1, ui.InstallLocation));
                list.Add(new NPOIValue(InfoSheetName, 27, 1, ui.ReserveNoOne));
                list.Add(new NPOIValue(InfoSheetName, 29, 1, ui.ReserveNoTwo));
                list.Add(new NPOIValue(InfoSheetName, 31, 1, ui.OriginalAccuracyStr));
                list.Add(new NPOIValue(InfoSheetName, 33, 1, ui.Remark));
                // This entry sits well past the others in the same group (41 after 33); the
                // numbers track the template layout rather than a regular step.
                list.Add(new NPOIValue(InfoSheetName, 41, 1, ui.DUTNo));
            }

            return list;
        }

        /// <summary>
        /// 获取UUTIndexInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            // Empty hook: returns no entries here, so UUT index data appears only if a subclass
            // overrides this method.
            List<NPOIValue> list = new List<NPOIValue>();

            return list;
        }

        /// <summary>
        /// 获取CustomerInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            UUTBaseInfo ui = CalRecord.UUTInfo;
            // Unlike the base-info method, UUTInfo is read here without its own null check, so
            // this method expects CalRecord.UUTInfo to be set; only the customer object itself is
            // tested.
            Customer customer = ui.CustomerObject;
            if (customer != null)
            {
                // Customer fields use first numbers 67 through 83 in steps of two, all with second
                // number 1, the same second number as the UUT base fields.
                list.Add(new NPOIValue(InfoSheetName, 67, 1, customer.Name));
                list.Add(new NPOIValue(InfoSheetName, 69, 1, customer.Address));
                list.Add(new NPOIValue(InfoSheetName, 71, 1, customer.Contacts));
                list.Add(new NPOIValue(InfoSheetName, 73, 1, customer.Telephone));
                list.Add(new NPOIValue(InfoSheetName, 75, 1, customer.Website));
                list.Add(new NPOIValue(InfoSheetName, 77, 1, customer.Fax));
                list.Add(new NPOIValue(InfoSheetName, 79, 1, customer.Email));
                list.Add(new NPOIValue(InfoSheetName, 81, 1, customer.ZipCode));
                list.Add(new NPOIValue(InfoSheetName, 83, 1, customer.Remark));
            }

            return list;
        }

        #endregion

        #region Calibration

        /// <summary>
        /// 获取CalibrationInfo
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            list.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo());
            list.AddRange(GetInfo_CalibrationInfo_CalibrationLabInfo());
            list.AddRange(GetInfo_CalibrationInfo_NormInfo());
            list.AddRange(GetInfo_CalibrationInfo_CalibrationDeviceList());

            return list;
        }

        /// <summary>
        /// 获取CalibrationBaseInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // Every entry in this method depends on CalibrationInfo; when it is null the whole
            // block is skipped and an empty list is returned.
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            TestDataBase td = TestData;

            if (calibrationInfo != null)
            {
                // Format strings that split a date into separate cells: a four-digit year, then a
                // zero-padded month and day, so the third month becomes "03".
                string yearFormate = "yyyy";
                string monthFormate = "MM";
                string dayFormate = "dd";

                // The record number comes from CalibrationInfo while the certificate number comes
                // from the Certificate object, so both sources must be set for this section to
                // fill completely.
                list.Add(new NPOIValue(InfoSheetName, 3, 6, calibrationInfo.RecordNo));//记录编号
                list.Add(new NPOIValue(InfoSheetName, 5, 6, Certificate.CertNo));//证书编号
                list.Add(new NPOIValue(InfoSheetName, 7, 6, calibrationInfo.ReceivedDate));
                list.Add(new NPOIValue(InfoSheetName, 9, 6, calibrationInfo.CalibrationDate));
                list.Add(new NPOIValue(InfoSheetName, 11, 6, calibrationInfo.VerificationDate));
                list.Add(new NPOIValue(InfoSheetName, 12, 6, calibrationInfo.ApproveDate));
                list.Add(new NPOIValue(InfoSheetName, 13, 6, calibrationInfo.CalIntervalValue));

                list.Add(new NPOIValue(InfoSheetName, 15, 6, calibrationInfo.CalIntervalDateTypeObject));
                list.Add(new NPOIValue(InfoSheetName, 17, 6, calibrationInfo.WordsOfCertificate));
                list.Add(new NPOIValue(InfoSheetName, 19, 6, calibrationInfo.DueDate));

                // IsEnvironmentRange decides whether the three environment cells (21, 23, 25) get
                // single measured values or range values; both cases write to the same positions,
                // so the template sees one value per cell either way.
                if (!calibrationInfo.IsEnvironmentRange)
                {
                    list.Add(new NPOIValue(InfoSheetName, 21, 6, calibrationInfo.Temperature));
                    list.Add(new NPOIValue(InfoSheetName, 23, 6, calibrationInfo.Humidity));
                    list.Add(new NPOIValue(InfoSheetName, 25, 6, calibrationInfo.Atmosphere));
                }
                else
                {
                    list.Add(new NPOIValue(InfoSheetName, 21, 6, calibrationInfo.EnvitonmentTemperatureRange));
                    list.Add(new NPOIValue(InfoSheetName, 23, 6, calibrationInfo.EnvitonmentHumidityRange));
                    list.Add(new NPOIValue(InfoSheetName, 25, 6, calibrationInfo.EnvitonmentAtmosphereRange));
                }

                // Units are written whatever the environment mode is; humidity always uses the
                // literal "%RH" rather than a stored unit.
                list.Add(new NPOIValue(InfoSheetName, 22, 6, calibrationInfo.TemperatureUnit));
                list.Add(new NPOIValue(InfoSheetName, 24, 6, "%RH"));
                list.Add(new NPOIValue(InfoSheetName, 26, 6, calibrationInfo.AtmosphereUnit));

                // Two conclusion cells: 27 holds the setting text looked up with the last argument
                // true, and 28 holds the description from GetConclusionDescription, which uses the
                // same lookup with false and falls back to generated text.
                list.Add(new NPOIValue(InfoSheetName, 27, 6, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true)));
                list.Add(new NPOIValue(InfoSheetName, 28, 6, GetConclusionDescription()));

                list.Add(new NPOIValue(InfoSheetName, 29, 6, calibrationInfo.Verifier));
                // Each signer's job number is looked up by the stored name; when the lookup gives
                // null or empty, that job-number entry is left out entirely rather than written
                // blank.
                string vJobNumber = Cal2.DataAccess.UserHelper.GetJobNumber(calibrationInfo.Verifier);
                if (!string.IsNullOrEmpty(vJobNumber))
                {
                    list.Add(new NPOIValue(InfoSheetName, 30, 6, vJobNumber));
                }
                list.Add(new NPOIValue(InfoSheetName, 31, 6, calibrationInfo.Auditor));
                string aJobNumber = Cal2.DataAccess.UserHelper.GetJobNumber(calibrationInfo.Auditor);
                if (!string.IsNullOrEmpty(aJobNumber))
                {
                    list.Add(new NPOIValue(InfoSheetName, 32, 6, aJobNumber));
                }
                list.Add(new NPOIValue(InfoSheetName, 33, 6, calibrationInfo.Approver));
                string appJobNumber = Cal2.DataAccess.UserHelper.GetJobNumber(calibrationInfo.Approver);
                if (!string.IsNullOrEmpty(appJobNumber))
                {
                    list.Add(new NPOIValue(InfoSheetName, 34, 6, appJobNumber));
                }

                list.Add(new NPOIValue(InfoSheetName, 35, 6, calibrationInfo.Remark));

                list.Add(new NPOIValue(InfoSheetName, 37, 6, calibrationInfo.InstallDate));
                list.Add(new NPOIValue(InfoSheetName, 39, 6, calibrationInfo.InstallPerson));
                list.Add(new NPOIValue(InfoSheetName, 41, 6, Certificate.CertRemark));

                list.Add(new NPOIValue(InfoSheetName, 43, 6, Certificate.BuildDate));

                // Combined value-plus-unit strings for the fixed cells 45 to 47. For example, a
                // temperature of 20 with unit "°C" gives "20°C". The range fields are used instead
                // when IsEnvironmentRange is set.
                string bfS = string.Empty;
                if (!calibrationInfo.IsEnvironmentRange)
                    bfS = calibrationInfo.Temperature + calibrationInfo.TemperatureUnit;
                else
                    bfS = calibrationInfo.EnvitonmentTemperatureRange + calibrationInfo.TemperatureUnit;
                list.Add(new NPOIValue(InfoSheetName, 45, 6, bfS));//检定温度值
                if (!calibrationInfo.IsEnvironmentRange)
                    bfS = calibrationInfo.Humidity + "%RH";
                else
                    bfS = calibrationInfo.EnvitonmentHumidityRange + "%RH";
                list.Add(new NPOIValue(InfoSheetName, 46, 6, bfS));//检定湿度
                if (!calibrationInfo.IsEnvironmentRange)
                    bfS = calibrationInfo.Atmosphere + calibrationInfo.AtmosphereUnit;
                else
                    bfS = calibrationInfo.EnvitonmentAtmosphereRange + calibrationInfo.AtmosphereUnit;
                list.Add(new NPOIValue(InfoSheetName, 47, 6, bfS));//检定大气压
                // CalibrationDate is formatted directly, so it always yields year, month and day
                // entries. The due-date parts below are added only when DueDate has a value.
                list.Add(new NPOIValue(InfoSheetName, 49, 6, calibrationInfo.CalibrationDate.ToString(yearFormate)));//检定年
                list.Add(new NPOIValue(InfoSheetName, 50, 6, calibrationInfo.CalibrationDate.ToString(monthFormate)));//检定月
                list.Add(new NPOIValue(InfoSheetName, 51, 6, calibrationInfo.CalibrationDate.ToString(dayFormate)));//检定日

                // DueDate is nullable; without a value the three due-date part cells get no
                // entries, although the whole DueDate at position 19 was still added above.
                if (calibrationInfo.DueDate.HasValue)
                {
                    list.Add(new NPOIValue(InfoSheetName, 53, 6, calibrationInfo.DueDate.Value.ToString(yearFormate)));//有效期年
                    list.Add(new NPOIValue(InfoSheetName, 54, 6, calibrationInfo.DueDate.Value.ToString(monthFormate)));//有效期月
                    list.Add(new NPOIValue(InfoSheetName, 55, 6, calibrationInfo.DueDate.Value.ToString(dayFormate)));//有效期日
                }

                list.Add(new NPOIValue(InfoSheetName, 56, 6, calibrationInfo.CalFee));
                list.Add(new NPOIValue(InfoSheetName, 57, 6, calibrationInfo.RestrictedCondition));
            }

            return list;
        }

        /// <summary>
        /// Builds the conclusion description. The configured setting text for the certificate
        /// result is used first. If it is null or empty, a Pass result gives the localized
        /// qualified text, then a fixed marker string, then the localized level text. UnPass does
        /// the same with the unqualified text. Any other result keeps the empty or null setting
        /// text.
        /// </summary>
        protected virtual string GetConclusionDescription()
        {
            string str = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            //如果只用合格/不合格，那么级别为空
            if (string.IsNullOrEmpty(str))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string py = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");//"符合"
                    // The marker sits between the result word and the level word and is carried
                    // into the output unchanged; this method does not interpret it.
                    string s1 = "#BD16#";
                    string dj = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");//"级"
                    str = string.Format("{0}{1}{2}", py, s1, dj);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string py = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");//"不符合"
                    string s1 = "#BD16#";
                    string dj = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");//"级"
                    str = string.Format("{0}{1}{2}", py, s1, dj);
                }
            }

            return str;

        }

        /// <summary>
        /// 获取CalibrationLabInfo
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            // CalibrationInfo is dereferenced without a null check here, so this method expects it
            // to be set; only LabInfo is tested, and lab fields use second number 8.
            CalibrationLabInfo calibrationLabInfo = calibrationInfo.LabInfo;
            if (calibrationLabInfo != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 8, calibrationLabInfo.Name));
                list.Add(new NPOIValue(InfoSheetName, 5, 8, calibrationLabInfo.Address));
                list.Add(new NPOIValue(InfoSheetName, 7, 8, calibrationLabInfo.Contacts));
                list.Add(new NPOIValue(InfoSheetName, 9, 8, calibrationLabInfo.Telephone));
                list.Add(new NPOIValue(InfoSheetName, 11, 8, calibrationLabInfo.ZipCode));
                list.Add(new NPOIValue(InfoSheetName, 13, 8, calibrationLabInfo.Fax));
                list.Add(new NPOIValue(InfoSheetName, 15, 8, calibrationLabInfo.Website));
                list.Add(new NPOIValue(InfoSheetName, 17, 8, calibrationLabInfo.Email));
                list.Add(new NPOIValue(InfoSheetName, 19, 8, calibrationLabInfo.CalPlace));
                list.Add(new NPOIValue(InfoSheetName, 21, 8, calibrationLabInfo.GrantCertNo));
                list.Add(new NPOIValue(InfoSheetName, 23, 8, calibrationLabInfo.ISOCertNo));
                list.Add(new NPOIValue(InfoSheetName, 25, 8, calibrationLabInfo.LabCertNo));
                list.Add(new NPOIValue(InfoSheetName, 27, 8, calibrationLabInfo.Remark));
            }

            return list;
        }

        /// <summary>
        /// 获取校准规范
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            // Each norm gets its own second number, 10 plus its position in the list, with the
            // fields at first numbers 3 to 13. For example, the third norm (index 2) writes all
            // six fields at second number 12. There is no upper limit, so a long list keeps moving
            // further out.
            var normaList = calibrationInfo.IndustryNormList;
            if (normaList != null && normaList.Count > 0)
            {
                for (int normaIndex = 0; normaIndex < normaList.Count; normaIndex++)
                {
                    list.Add(new NPOIValue(InfoSheetName, 3, 10 + normaIndex, normaList[normaIndex].Name));
                    list.Add(new NPOIValue(InfoSheetName, 5, 10 + normaIndex, normaList[normaIndex].Code));
                    list.Add(new NPOIValue(InfoSheetName, 7, 10 + normaIndex, normaList[normaIndex].ReleaseDate));
                    list.Add(new NPOIValue(InfoSheetName, 9, 10 + normaIndex, normaList[normaIndex].ImplementationDate));
                    list.Add(new NPOIValue(InfoSheetName, 11, 10 + normaIndex, normaList[normaIndex].Issuer));
                    list.Add(new NPOIValue(InfoSheetName, 13, 10 + normaIndex, normaList[normaIndex].Description));
                }
            }

            return list;

        }

        /// <summary>
        /// 获取校准设备
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            // Devices use the same per-item scheme as norms: second number 10 plus the device
            // index. The seventeen fields sit at first numbers 32 to 64 in steps of two, so the
            // first device's name is at (32, 10) and the second's at (32, 11).
            var devicetList = calibrationInfo.CalibrationDeviceList;
            if (devicetList != null && devicetList.Count > 0)
            {
                for (int deviceIndex = 0; deviceIndex < devicetList.Count; deviceIndex++)
                {
                    list.Add(new NPOIValue(InfoSheetName, 32, 10 + deviceIndex, devicetList[deviceIndex].DeviceName));
                    list.Add(new NPOIValue(InfoSheetName, 34, 10 + deviceIndex, devicetList[deviceIndex].DeviceNo));
                    list.Add(new NPOIValue(InfoSheetName, 36, 10 + deviceIndex, devicetList[deviceIndex].Manufacturer));
                    list.Add(new NPOIValue(InfoSheetName, 38, 10 + deviceIndex, devicetList[deviceIndex].Model));
                    list.Add(new NPOIValue(InfoSheetName, 40, 10 + deviceIndex, devicetList[deviceIndex].CertNo));
                    list.Add(new NPOIValue(InfoSheetName, 42, 10 + deviceIndex, devicetList[deviceIndex].DueDate));
                    list.Add(new NPOIValue(InfoSheetName, 44, 10 + deviceIndex, devicetList[deviceIndex].ManufactureDate));
                    list.Add(new NPOIValue(InfoSheetName, 46, 10 + deviceIndex, devicetList[deviceIndex].LabDeviceNo));
                    list.Add(new NPOIValue(InfoSheetName, 48, 10 + deviceIndex, devicetList[deviceIndex].CalDate));
                    list.Add(new NPOIValue(InfoSheetName, 50, 10 + deviceIndex, devicetList[deviceIndex].Remark));
                    list.Add(new NPOIValue(InfoSheetName, 52, 10 + deviceIndex, devicetList[deviceIndex].Uncertainty));
                    list.Add(new NPOIValue(InfoSheetName, 54, 10 + deviceIndex, devicetList[deviceIndex].ExtendUncertainty));
                    list.Add(new NPOIValue(InfoSheetName, 56, 10 + deviceIndex, devicetList[deviceIndex].TraceabilityInstitution));
                    list.Add(new NPOIValue(InfoSheetName, 58, 10 + deviceIndex, devicetList[deviceIndex].TraceabilityStandard));
                    list.Add(new NPOIValue(InfoSheetName, 60, 10 + deviceIndex, devicetList[deviceIndex].STDTraceabilityInstitution));
                    list.Add(new NPOIValue(InfoSheetName, 62, 10 + deviceIndex, devicetList[deviceIndex].STDTraceabilityStandard));
                    list.Add(new NPOIValue(InfoSheetName, 64, 10 + deviceIndex, devicetList[deviceIndex].SocialPubSTDCertNo));
                }
            }

            return list;
        }

        #endregion

        #region CalibrationResult

        /// <summary>
        /// 获取CalibrationResultInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // Both entries are written only when TestData is present. The business type name is
            // read from Certificate.BusinessType and the no-pass content from
            // CalRecord.CalibrationInfo, so both must be non-null in that case.
            TestDataBase td = TestData;
            if (td != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 20, Certificate.BusinessType.TypeName));
                list.Add(new NPOIValue(InfoSheetName, 32, 19, CalRecord.CalibrationInfo.GetExpotNoPassContent()));
            }
            return list;
        }

        /// <summary>
        /// 获取检定/校准结果数据
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Empty hook: calibration result data is added only by subclasses that override this
            // method.
            List<NPOIValue> list = new List<NPOIValue>();

           

            return list;
        }

        #endregion

        #region MeasurementStandard

        /// <summary>
        /// 获取MeasurementStandardInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_MeasurementStandardInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            var MeasurementStandarList = calibrationInfo.MeasurementStandarList;
            if (MeasurementStandarList != null && MeasurementStandarList.Count > 0)
            {
                // index is the starting first number (76) and row the starting second number (10).
                // Fields sit at fixed offsets from index (0, 1, 3, 4, 6 ... 31), so one standard
                // spans first numbers 76 to 107. The second standard (msIndex 1) writes its Name
                // at (76, 11).
                int index = 76;
                int row = 10;
                for (int msIndex = 0; msIndex < MeasurementStandarList.Count; msIndex++)
                {
                    list.Add(new NPOIValue(InfoSheetName, index, row + msIndex, MeasurementStandarList[msIndex].Name));
                    list.Add(new NPOIValue(InfoSheetName, index + 1, row + msIndex, MeasurementStandarList[msIndex].EnName));
                    // The plain and "P"-suffixed variants (CertNo/CertNoP, DueDate/DueDateP,
                    // IssueDate/IssueDateP) go to positions next to each other, one apart.
                    list.Add(new NPOIValue(InfoSheetName, index + 3, row + msIndex, MeasurementStandarList[msIndex].CertNo));
                    list.Add(new NPOIValue(InfoSheetName, index + 4, row + msIndex, MeasurementStandarList[msIndex].CertNoP));
                    list.Add(new NPOIValue(InfoSheetName, index + 6, row + msIndex, MeasurementStandarList[msIndex].SN));
                    list.Add(new NPOIValue(InfoSheetName, index + 8, row + msIndex, MeasurementStandarList[msIndex].State));
                    list.Add(new NPOIValue(InfoSheetName, index + 10, row + msIndex, MeasurementStandarList[msIndex].Range));
                    list.Add(new NPOIValue(InfoSheetName, index + 12, row + msIndex, MeasurementStandarList[msIndex].Accuracy));
                    list.Add(new NPOIValue(InfoSheetName, index + 14, row + msIndex, MeasurementStandarList[msIndex].AssessUnit));
                    list.Add(new NPOIValue(InfoSheetName, index + 15, row + msIndex, MeasurementStandarList[msIndex].BeAssessUnit));
                    list.Add(new NPOIValue(InfoSheetName, index + 17, row + msIndex, MeasurementStandarList[msIndex].ApprovalAuthority));
                    list.Add(new NPOIValue(InfoSheetName, index + 19, row + msIndex, MeasurementStandarList[msIndex].ProfessionalField));
                    list.Add(new NPOIValue(InfoSheetName, index + 21, row + msIndex, MeasurementStandarList[msIndex].PersonInCharge));
                    list.Add(new NPOIValue(InfoSheetName, index + 23, row + msIndex, MeasurementStandarList[msIndex].MaintainDepartment));
                    list.Add(new NPOIValue(InfoSheetName, index + 25, row + msIndex, MeasurementStandarList[msIndex].DueDate));
                    list.Add(new NPOIValue(InfoSheetName, index + 26, row + msIndex, MeasurementStandarList[msIndex].DueDateP));
                    list.Add(new NPOIValue(InfoSheetName, index + 28, row + msIndex, MeasurementStandarList[msIndex].IssueDate));
                    list.Add(new NPOIValue(InfoSheetName, index + 29, row + msIndex, MeasurementStandarList[msIndex].IssueDateP));
                    list.Add(new NPOIValue(InfoSheetName, index + 31, row + msIndex, MeasurementStandarList[msIndex].Remark));
                }
            }

            return list;
        }

        #endregion

        /// <summary>
        /// 获取Data1Sheet替换数据
        /// </summary>
        /// <returns>替换数据</returns>
        protected List<NPOIValue> GetData1()
        {
            // Data1 is filled in two steps, test items and then main test data; both come from the
            // same as-found source.
            List<NPOIValue> list = new List<NPOIValue>();

            list.AddRange(GetData1_TestItemInfo());
            list.AddRange(GetData1_TestDataInfo());

            return list;
        }

        /// <summary>
        /// 获取Data1SheetTestItems数据
        /// </summary>
        /// <returns>测试项目数据</returns>
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            // Data1 always takes AsFoundData, even when it is null; the test-item and test-data
            // hooks therefore may receive a null source and must cope with it.
            return GetData_TestItemInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        /// <summary>
        /// 获取Data1Sheet主结果数据。
        /// </summary>
        /// <returns>主结果数据</returns>
        protected List<NPOIValue> GetData1_TestDataInfo()
        {
            return GetData_TestDataInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        /// <summary>
        /// 获取Data2Sheet替换数据
        /// </summary>
        /// <returns>替换数据</returns>
        protected List<NPOIValue> GetData2()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            list.AddRange(GetData2_TestItemInfo());
            list.AddRange(GetData2_TestDataInfo());

            return list;
        }

        /// <summary>
        /// 获取Data2SheetTestItems数据
        /// </summary>
        /// <returns>测试项目数据</returns>
        protected List<NPOIValue> GetData2_TestItemInfo()
        {

            // When no as-found data exists, the as-left data is written to the Data1 sheet instead
            // of Data2, so a record with only as-left data fills the first data sheet. Otherwise
            // as-left goes to Data2.
            if (CalRecord.AsFoundData == null)
            {
                return GetData_TestItemInfo(CalRecord.AsLeftData, Data1SheetName);
            }
            else
                return GetData_TestItemInfo(CalRecord.AsLeftData, Data2SheetName);
        }

        /// <summary>
        /// 获取Data2Sheet副结果数据
        /// </summary>
        /// <returns>副结果数据</returns>
        protected List<NPOIValue> GetData2_TestDataInfo()
        {
            // Uses the same sheet choice as the test-item method above, so test items and test
            // data for as-left data always land on the same sheet.
            if (CalRecord.AsFoundData == null)
            {
                return GetData_TestDataInfo(CalRecord.AsLeftData, Data1SheetName);
            }
            else
                return GetData_TestDataInfo(CalRecord.AsLeftData, Data2SheetName);
        }

        /// <summary>
        /// 获取TestItem信息
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        /// <param name="sheetName">表单</param>
        /// <returns>TestItem信息</returns>
        protected virtual List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Empty hook: overrides receive the source data and target sheet name. The source may
            // be null, as when AsFoundData is missing for Data1.
            List<NPOIValue> list = new List<NPOIValue>();

            return list;
        }

        /// <summary>
        /// 获取TestData信息
        /// </summary>
        /// <param name="testDataBase">测试数据</param>
        /// <param name="sheetName">表单</param>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Empty hook for main or secondary result values; as with test items, testDataBase can
            // be null and sheetName is either Data1SheetName or Data2SheetName.
            List<NPOIValue> list = new List<NPOIValue>();



            return list;
        }

        #endregion

        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Extends the base cover entries. Pressure-gauge values are added only when UUTInfo is
            // actually a PressureGaugeInfo; any other UUT type leaves the base list unchanged.
            List<NPOIValue> list = base.GetCoverInfo_UUTInfo_UUTIndexInfo();

            PressureGaugeInfo pressure = CalRecord.UUTInfo as PressureGaugeInfo;
            if (pressure != null)
            {
                // The range and its lower bound, upper bound and unit are written only when Range
                // is set. The FS-percent accuracy below is outside that check, so it expects
                // Accuracy to be non-null for every pressure gauge.
                if (pressure.Range != null)
                {
                    list.Add(new NPOIValue(CoverHideSheetName, 5, 3, pressure.Range));
                    list.Add(new NPOIValue(CoverHideSheetName, 7, 3, pressure.Range.Down.P));
                    list.Add(new NPOIValue(CoverHideSheetName, 9, 3, pressure.Range.Up.P));
                    list.Add(new NPOIValue(CoverHideSheetName, 11, 3, pressure.Range.Unit));
                }
                list.Add(new NPOIValue(CoverHideSheetName, 13, 3, pressure.Accuracy.FSPercent));
            }

            return list;
        }
        protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            // Replaces the base conclusion entirely instead of extending it. Exactly one cover
            // entry is always added: at (59, 13) on the hidden cover sheet.
            List<NPOIValue> list = new List<NPOIValue>();

            string conclusion = string.Empty;
            // With no test data the conclusion stays an empty string but is still written, so the
            // cell is cleared rather than skipped. Any status other than Pass, not only UnPass,
            // produces the unpass text.
            if (CalRecord.TestData != null)
            {
                if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                {
                    conclusion = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");//"合格"
                }
                else
                {
                    conclusion = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");//"不合格"
                }
            }
            list.Add(new NPOIValue(CoverHideSheetName, 59, 13, conclusion));

            return list;
        }

        #endregion


        #region 部分检定

        #region 表单
        /// <summary>
        /// The SELVENO and ADT getters return a new list on every call, so adding them here does not
        /// build up across reads.
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // The combined list is the base names followed by the three SELVENO keys and the
                // one ADT key; the deletion method filters this list by family.
                List<string> sheetNames = base.AllSheetNames;

                sheetNames.AddRange(AllSheetNames_SELVENO);
                sheetNames.AddRange(AllSheetNames_ADT);

                return sheetNames;
            }
        }

        /// <summary>
        /// SELVENO family: the JJG sheet names, one of which is kept depending on export type and
        /// result.
        /// </summary>
        public List<string> AllSheetNames_SELVENO
        {
            get
            {
                return new List<string>
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_RECORD
                };
            }
        }

        /// <summary>
        /// ADT family: a single certificate sheet, kept for every standard type other than JJG.
        /// </summary>
        public List<string> AllSheetNames_ADT
        {
            get
            {
                return new List<string>
                {
                    SHEETNAME_ADT_CERTIFICATE,
                };
            }
        }
        #endregion
        #region SELVENO

        /// <summary>
        /// 获取电子仪表Excel剩余保留模板表单名称。
        /// </summary>
        /// <param name="info">导出信息</param>
        /// <returns>剩余模板表单名称</returns>
        public override List<string> GetRemainingTemplateSheetNames(Cal2.Wpf.Business.Helper.CertificateExcelInfo info)
        {
            // Only JJG records choose between the SELVENO sheets. For a Certificate export, a passing
            // result keeps the certificate sheet and any other result keeps the notice sheet. A
            // Record export keeps the record sheet. Any other export type falls through to the
            // base rule. Every non-JJG standard keeps the ADT certificate, whatever the export
            // type.
            if (info != null && info.Record != null)
            {
                // Reaching this check requires info.Record.UUTConfiguration to be set, and for a
                // JJG certificate also CalibrationInfo.CalibrationResult. Export types and
                // statuses are compared by their ID values, so separate instances with equal IDs
                // still match.
                if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                {
                    if (info.ExportType.ID == SheetType.Certificate.ID)
                    {
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }

                    if (info.ExportType.ID == SheetType.Record.ID)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }
                }
                else
                {
                    // Non-JJG records return the ADT certificate here for every export type,
                    // without checking the export type or result at all.
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
                }
            }

            // Reached when info or its Record is null, or for JJG with an export type that is
            // neither Certificate nor Record.
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// 获取电子仪表Excel要删除的模板表单名称。
        /// </summary>
        /// <param name="info">导出信息</param>
        /// <returns>要删除的模板表单名称</returns>
        public override List<string> GetDeletingTemplateSheetNames(Cal2.Wpf.Business.Helper.CertificateExcelInfo info)
        {
            // Sheet names are split into two families. The JJG branch leaves ADT names out of the
            // deletion list, and the other branch leaves SELVENO names out. Within the family that is
            // considered, every sheet not returned as remaining is deleted. Adding a new template
            // sheet means listing it in AllSheetNames_SELVENO or AllSheetNames_ADT, or it is never
            // considered here.
            List<string> remainingSheeNames = this.GetRemainingTemplateSheetNames(info);
            // Unlike GetRemainingTemplateSheetNames, this line reads info.Record without a null
            // check, so callers must pass info with a non-null Record.
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // Example: for a JJG record, the ADT key is filtered out first, then any name
                // equal to an entry of the remaining list is dropped. Base sheet names and the
                // SELVENO keys that remain become the deletion list, converted with the flag set
                // to true.
                return ConvertLanguageResourceToSheetName(
                    AllSheetNames.Where(t => !AllSheetNames_ADT.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList()
                    , true);
            }
            else
            {
                // Mirrors the JJG branch with the families swapped: SELVENO keys are never deleted
                // here, while base sheet names and the ADT key are deleted unless they match a
                // remaining entry.
                return ConvertLanguageResourceToSheetName(
                    AllSheetNames.Where(t => !AllSheetNames_SELVENO.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList()
                    , true);
            }

        }
        #endregion
        #endregion
    }

}
