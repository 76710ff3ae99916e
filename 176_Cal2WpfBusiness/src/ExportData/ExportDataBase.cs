/*
 * Builds flat lists of NPOIValue entries for the hidden info, uncertainty and public sheets of a
 * calibration certificate workbook. Each entry carries a sheet name, a first and a second integer
 * index, and a value; the comments below use "first index" and "second index" for those two
 * integers. An entry point such as GetCoverNPOIData or GetUncertaintyNPOIData first stores the
 * certificate and its CalibrationRecord in the protected Certificate, CalRecord and
 * UncertaintyRecord properties. Every helper then reads that shared state instead of taking
 * parameters, so an entry point must run before any helper. Each helper returns its own list, and
 * the entry point joins those lists in a fixed order; many helpers are virtual and empty here so
 * subclasses can fill them. The cover-result helpers also share a mutable startRow counter that
 * moves forward with each item written.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Uncertainty;
using Cal2.DomainModel.Uncertainty.Components;
using Cal2.DomainModel.Uncertainty.Components.RepeatabilityData;
using Cal2.DomainModel.Uncertainty.EvaluationDatas;
using Cal2.DomainModel.Uncertainty.Models;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Util;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.Business.ViewModels;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 证书excel输出管理
    /// </summary>
    public class ExportDataBase
    {
        #region Var
        /// <summary>
        /// Lazy cache behind HiddenSystemSheetNames. It stays null until the first read, which
        /// builds the list from the four virtual sheet-name properties as they are at that moment.
        /// Later reads return the same list instance, so anything a caller adds to or removes from
        /// it is seen by every later reader.
        /// </summary>
        private List<string> _HiddenSystemSheetNames = null;
        /// <summary>
        /// 默认文件名
        /// </summary>
        private string _CoverFileName = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_TEMPLATETAG_SUBTYPE_COVERCOMMONFILENAME");
        #endregion
        #region Const
        /// <summary>
        /// 数据类型
        /// </summary>
        public virtual ExportDataType DataType =>ExportDataType.Default;
        /// <summary>
        /// 原始记录
        /// </summary>
        public virtual string CoverInfoSheetName => "Info";
        
        /// <summary>
        /// 分隔字符
        /// </summary>
        public const string TABCHARACTER = "┊";

        /// <summary>
        /// 信息数据
        /// </summary>
        public virtual string InfoSheetName => "Info";

        /// <summary>
        /// 信息数据
        /// </summary>
        public virtual string Data1SheetName => "Data1";

        /// <summary>
        /// 信息数据
        /// </summary>
        public virtual string Data2SheetName => "Data2";

        /// <summary>
        /// 信息数据
        /// </summary>
        public virtual string InitialSheetName => "Initial";

        /// <summary>
        /// 核查信息sheet页名称
        /// </summary>
        public string CoverHideSheetName => "Info";

        /// <summary>
        /// 不确定度信息sheet页名称
        /// </summary>
        public string UncertaintySheetName => "Uncertainty";

        /// <summary>
        /// 公共数据sheet页名称
        /// </summary>
        public string PublicInfoSheetName => "Public";

        /// <summary>
        /// 系统内部隐藏Sheet页名称
        /// </summary>
        public virtual List<string> HiddenSystemSheetNames => _HiddenSystemSheetNames ?? (_HiddenSystemSheetNames = new List<string>
        {
            InfoSheetName,
            Data1SheetName,
            Data2SheetName,
            InitialSheetName
        }); 


        /// <summary>
        /// 证书封面Sheet页名称
        /// </summary>
        public string CertificateCoverSheetName
        {
            // The name is looked up through LanguageHelper on every read and never cached, unlike
            // CoverFileName, which is captured once when the instance is built.
            get { return LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_COVER_CERTIFICATE"); }
        }

        /// <summary>
        /// 通知书封面Sheet页名称
        /// </summary>
        public string NotificationCoverSheetName
        {
            // For the Telveria company the notice cover uses the same sheet name as the certificate
            // cover.
            get { return (ACalProductInfo.Company == CompanyName.Telveria) ? LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_COVER_CERTIFICATE") : LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_COVER_NOTICE"); }
        }

        /// <summary>
        /// 合并证书封面Sheet页名称
        /// </summary>
        public string CertificateMergeCoverSheetName
        {
            // Like the other cover sheet names, this one comes from a resource key resolved on
            // each get. A template sheet must carry exactly this localized text to be matched by
            // name.
            get { return LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_COVER_MULTICERTIFICATE"); }
        }

        /// <summary>
        /// 校准记录封面Sheet页名称
        /// </summary>
        public string RecordCoverSheetName
        {
            // Resolved on each read from its own resource key. Nothing in this class compares it
            // with the other cover names, so two keys that resolve to the same text give equal
            // names.
            get { return LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_COVER_RECORD"); }
        }

        /// <summary>
        /// 封面信息Sheet页名称
        /// </summary>
        public string CoverFileName
        {
            // Returns the value the field initializer resolved once at construction. A later
            // change in what LanguageHelper returns for that key does not reach an existing
            // instance.
            get { return _CoverFileName; }
        }

        /// <summary>
        /// Derived from CoverFileName rather than looked up separately, so the two always share the
        /// same base name.
        /// </summary>
        public string CoverFileNameXlsx
        {
            // Appends one "x" to the stored name. For example, "Cover.xls" becomes "Cover.xlsx",
            // so the stored name has to end in a form that becomes the wanted name by adding that
            // single letter.
            get { return _CoverFileName+"x"; }
        }

        #endregion


        #region 证书当前完整信息
        /// <summary>
        /// 出具证书的当前数据
        /// </summary>
        protected Certificate Certificate { get; set; }

        /// <summary>
        /// 出具证书对应的检定原始记录数据
        /// </summary>
        protected CalibrationRecord CalRecord { get; set; }
        /// <summary>
        /// Set only by GetUncertaintyNPOIData. Every uncertainty helper returns an empty list while
        /// it is null, and the ones that use it read the selected set point from it.
        /// </summary>
        protected UncertaintyEvaluationRecord UncertaintyRecord { get; set; }
        /// <summary>
        /// CalRecord对应的当前有效数据
        /// </summary>
        protected TestDataBase TestData
        {
            // Chooses between the two data sets of the stored record according to the
            // certificate's DataFormat. Certificate and CalRecord must already be set by an entry
            // point, or this getter dereferences null.
            get
            {
                // Only the AsFound format selects AsFoundData. The check reads
                // Certificate.DataFormat, not CalRecord.TestDataType, so the two can disagree.
                if (Certificate.DataFormat == TestDataType.AsFound)
                {
                    return CalRecord.AsFoundData;
                }
                else
                {
                    // Every other DataFormat value falls through to AsLeftData, which may itself
                    // be null; callers get that null back unchanged.
                    return CalRecord.AsLeftData;
                }

            }
        }
        #endregion

        /// <summary>
        /// 封面信息基数
        /// </summary>
        public string CoverInfoHeaderInfoRangeAddress { get { return "AN4:AN75"; } }

        /// <summary>
        /// 获取校准记录导出缓存数据
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public virtual List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // The base export contributes only the public-sheet values. Subclasses override this
            // to add their own sheet data, and GetUncertaintyNPOIData calls it through the virtual
            // slot.
            List<NPOIValue> returnList = new List<NPOIValue>();

            // A null certificate or a certificate without a CalRecord returns an empty list before
            // any state is stored. Certificate and CalRecord therefore keep whatever earlier call
            // set them to.
            if ((certificate == null) || (certificate.CalRecord == null))
            {
                return returnList;
            }

            // Both properties must be assigned before GetPublicInfo runs, because that helper
            // reads CalRecord.UUTInfo without a null check on CalRecord.
            Certificate = certificate;
            CalRecord = certificate.CalRecord;

            // GetPublicInfo reads the login user and DateTime.Now, so two calls produce different
            // OPRTIME values.
            returnList.AddRange(GetPublicInfo());


            return returnList;
        }

        /// <summary>
        /// 获取证书封面导出缓存数据
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public List<NPOIValue> GetCoverNPOIData(Certificate certificate)
        {
            // Cover export for a certificate: the same null guard and state setup as GetNPOIData,
            // followed by every cover block.
            List<NPOIValue> returnList = new List<NPOIValue>();

            if ((certificate == null) || (certificate.CalRecord == null))
            {
                return returnList;
            }

            Certificate = certificate;
            CalRecord = certificate.CalRecord;

            // The blocks are appended in a fixed order: UUT data, calibration data, public values,
            // then the two virtual hooks. Most blocks place their entries at different
            // second-index values on the hidden cover sheet, so the template can read each group
            // from its own band.
            returnList.AddRange(GetCoverInfo_UUTInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo());
            returnList.AddRange(GetPublicInfo());

            // In this class GetCoverDUTOtherInfo is always empty, and GetCoverResultAllInfo adds
            // entries only when the marker-interface and company check inside it succeeds.
            returnList.AddRange(GetCoverDUTOtherInfo());
            returnList.AddRange(GetCoverResultAllInfo());


            return returnList;
        }

        /// <summary>
        /// 获取证书封面导出缓存数据
        /// </summary>
        /// <param name="certificateExcelInfo"></param>
        /// <returns></returns>
        public List<NPOIValue> GetCoverNPOIData(CertificateExcelInfo certificateExcelInfo)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // Only the info object itself is checked here. Record and Certificate are taken as
            // they are, and the helpers dereference CalRecord, so Record must be non-null when
            // this overload is used.
            if ((certificateExcelInfo == null))
            {
                return returnList;
            }
            // Unlike the certificate overload, the record comes straight from the info object
            // rather than from Certificate.CalRecord, so the stored record and the certificate's
            // own record may be different objects.
            CalRecord = certificateExcelInfo.Record;
            Certificate = certificateExcelInfo.Certificate;
            returnList.AddRange(GetCoverInfo_UUTInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo());
            returnList.AddRange(GetPublicInfo());

            returnList.AddRange(GetCoverDUTOtherInfo());
            returnList.AddRange(GetCoverResultAllInfo());


            return returnList;
        }

         /// <summary>
        /// 获取证书导出缓存数据：有关UUT的信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_UUTInfo()
        {
            // Joins three UUT blocks: base fields, the single service-condition entry and the
            // customer fields. Each block handles its own missing-data case and adds nothing then.
            List<NPOIValue> returnList = new List<NPOIValue>();

            // Calls go through virtual methods, so a subclass that overrides any of the three
            // changes this combined list without touching this method.
            returnList.AddRange(this.GetCoverInfo_UUTInfo_UUTBaseInfo());
            returnList.AddRange(this.GetCoverInfo_UUTInfo_UUTIndexInfo());
            returnList.AddRange(this.GetCoverInfo_UUTInfo_CustomerInfo());

            return returnList;
        }



        /// <summary>
        /// 获取证书导出缓存数据：有关UUT的基础信息 sheet页名称
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // CalRecord must be set, but a null UUTInfo is allowed and simply produces an empty
            // list.
            UUTBaseInfo uutInfo = CalRecord.UUTInfo;
            if (uutInfo != null)
            {
                // UUT fields use second index 1. The first index is 3 for the type, 4 for the
                // category and 5 for the name, then odd values from 7 up to 41. The template reads
                // values by these positions, so changing any number moves a field to a cell the
                // template does not expect.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 3, 1, uutInfo.UUTType));
                // A null category writes the localized default category name instead of null, so
                // that cell is never empty for lack of a category object.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 4, 1, uutInfo.Catagory == null ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : uutInfo.Catagory.Name));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 5, 1, uutInfo.UUTName));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 7, 1, uutInfo.Model));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 9, 1, uutInfo.FactoryNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 11, 1, uutInfo.SampleNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 13, 1, uutInfo.ConsignationNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 15, 1, uutInfo.Manufacturer));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 1, uutInfo.ManufactureDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 19, 1, uutInfo.WorkMeidum));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 21, 1, uutInfo.Uncertainty));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 23, 1, uutInfo.EUncertainty));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 25, 1, uutInfo.Customer));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 1, uutInfo.CustomerAddress));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 29, 1, uutInfo.InstallLocation));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 1, uutInfo.ReserveNoOne));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 33, 1, uutInfo.ReserveNoTwo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 35, 1, uutInfo.InstallMode));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 37, 1, uutInfo.ConnectionType));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 39, 1, uutInfo.OtherInformation));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 41, 1, uutInfo.DUTNo));
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关UUT的索引信息 sheet页名称
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            UUTBaseInfo uutInfo = CalRecord.UUTInfo;
            if (uutInfo != null)
            {
                // Only ServiceCondition is exported from this block. It goes to first index 3,
                // second index 3, which keeps it apart from the base fields at second index 1.
                returnList.Add(new NPOIValue(CoverHideSheetName, 3, 3, uutInfo.ServiceCondition));
            }

            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关UUT的客户信息 sheet页名称
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // The null-conditional access means a missing UUTInfo or a missing customer object
            // both lead to an empty list, with no exception.
            Customer customerObject = CalRecord.UUTInfo?.CustomerObject;
            if (customerObject != null)
            {
                // Customer fields use second index 5 at odd first-index values from 3 to 19. For
                // example, the telephone number is the fourth field and lands at 9.
                returnList.Add(new NPOIValue(CoverHideSheetName, 3, 5, customerObject.Name));
                returnList.Add(new NPOIValue(CoverHideSheetName, 5, 5, customerObject.Address));
                returnList.Add(new NPOIValue(CoverHideSheetName, 7, 5, customerObject.Contacts));
                returnList.Add(new NPOIValue(CoverHideSheetName, 9, 5, customerObject.Telephone));
                returnList.Add(new NPOIValue(CoverHideSheetName, 11, 5, customerObject.Website));
                returnList.Add(new NPOIValue(CoverHideSheetName, 13, 5, customerObject.Fax));
                returnList.Add(new NPOIValue(CoverHideSheetName, 15, 5, customerObject.Email));
                returnList.Add(new NPOIValue(CoverHideSheetName, 17, 5, customerObject.ZipCode));
                returnList.Add(new NPOIValue(CoverHideSheetName, 19, 5, customerObject.Remark)); 
            }

            return returnList;
        }



        /// <summary>
        /// 获取证书导出缓存数据：有关校准的信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo()
        {
            // Collects the calibration blocks in order: base info, conclusion hook, config, lab,
            // norms, device list and measurement standards. Each block reads CalRecord on its own.
            List<NPOIValue> returnList = new List<NPOIValue>();

            // The conclusion block is virtual and empty here. The config block is non-virtual and
            // always empty, so it adds nothing at this level.
            returnList.AddRange(GetCoverInfo_CalibrationInfo_CalibrationBaseInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_ConfigInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_CalibrationLabInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_NormInfo());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_CalibrationDeviceList());
            returnList.AddRange(GetCoverInfo_CalibrationInfo_MeasurementStandardInfo());
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关校准的基础信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // Both CalibrationInfo and Certificate are required, because the block mixes fields
            // from each. If either is missing, this whole block adds nothing.
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            if ((calibrationInfo != null) && (Certificate != null))
            {
                // Calibration fields use second index 13. Certificate number and build date sit at
                // 5 and 6, next to each other, while most other fields use odd first-index values.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 3, 13, calibrationInfo.RecordNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 5, 13, Certificate.CertNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 6, 13, Certificate.BuildDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 7, 13, calibrationInfo.ReceivedDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 9, 13, calibrationInfo.CalibrationDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 11, 13, calibrationInfo.VerificationDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 13, 13, calibrationInfo.ApproveDate));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 15, 13, calibrationInfo.CalIntervalValue));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 13, calibrationInfo.CalIntervalDateTypeObject));//————时间单位
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 19, 13, calibrationInfo.WordsOfCertificate));//文字依据
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 21, 13, calibrationInfo.DueDate));//到期日
                // There are two layouts. In single-value mode, text with its unit goes to 23, 29
                // and 35, and the bare value goes to 25, 31 and 37. In range mode, each quantity
                // takes four slots: text plus unit, lower bound, the range object and the upper
                // bound. For temperature that is 23, 24, 25 and 26.
                if (!calibrationInfo.IsEnvironmentRange)
                {
                    // The value is joined with its unit by +. For example, a humidity of 45
                    // becomes "45%RH" two lines below. The bare value is written separately so the
                    // template can still use the number.
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 23, 13, calibrationInfo.Temperature + calibrationInfo.TemperatureUnit));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 25, 13, calibrationInfo.Temperature));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 29, 13, calibrationInfo.Humidity + "%RH"));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 13, calibrationInfo.Humidity));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 35, 13, calibrationInfo.Atmosphere + calibrationInfo.AtmosphereUnit));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 37, 13, calibrationInfo.Atmosphere));
                }
                else
                {
                    // A null range makes ?.ToString() yield null, and null joined with a string
                    // gives just the unit. A missing humidity range therefore writes "%RH" alone.
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 23, 13, calibrationInfo.EnvitonmentTemperatureRange?.ToString() + calibrationInfo.TemperatureUnit));
                    // The bounds use ?. as well, so a missing range passes null as the value
                    // instead of throwing.
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 24, 13, calibrationInfo.EnvitonmentTemperatureRange?.Down));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 25, 13, calibrationInfo.EnvitonmentTemperatureRange));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 26, 13, calibrationInfo.EnvitonmentTemperatureRange?.Up));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 29, 13, calibrationInfo.EnvitonmentHumidityRange?.ToString() + "%RH"));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 30, 13, calibrationInfo.EnvitonmentHumidityRange?.Down));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 13, calibrationInfo.EnvitonmentHumidityRange));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 32, 13, calibrationInfo.EnvitonmentHumidityRange?.Up));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 35, 13, calibrationInfo.EnvitonmentAtmosphereRange?.ToString() + calibrationInfo.AtmosphereUnit));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 36, 13, calibrationInfo.EnvitonmentAtmosphereRange?.Down));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 37, 13, calibrationInfo.EnvitonmentAtmosphereRange));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 38, 13, calibrationInfo.EnvitonmentAtmosphereRange?.Up));

                }
                // The unit cells at 27, 33 and 39 are written in both modes, after the branch, so
                // the template always has the units.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 13, calibrationInfo.TemperatureUnit));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 33, 13, "%RH"));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 39, 13, calibrationInfo.AtmosphereUnit));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 41, 13, Certificate.CertResult));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 43, 13, calibrationInfo.Verifier));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 45, 13, calibrationInfo.Auditor));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 47, 13, calibrationInfo.Approver));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 49, 13, calibrationInfo.Remark));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 51, 13, calibrationInfo.InstallDate));//走检日期
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 53, 13, calibrationInfo.InstallPerson));//走检人员
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 55, 13, Certificate.CertRemark));
                // Certificate.BusinessType is dereferenced without a check, so every certificate
                // that reaches this block must carry a business type.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 57, 13, Certificate.BusinessType.TypeName));
                // The calibration date is also split into separate year, month and day integers at
                // 61, 62 and 63. Year is read directly, so this value cannot be absent here.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 61, 13, calibrationInfo.CalibrationDate.Year));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 62, 13, calibrationInfo.CalibrationDate.Month));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 63, 13, calibrationInfo.CalibrationDate.Day));
                // The due date is turned into text and parsed back with DateTime.TryParse. If
                // parsing fails, out_datatime keeps default(DateTime), and the year, month and day
                // written are 1, 1 and 1. A null due date skips these three entries entirely.
                if (calibrationInfo.DueDate != null)
                {
                    DateTime out_datatime;
                    DateTime.TryParse(calibrationInfo.DueDate.ToString(), out out_datatime);
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 65, 13, out_datatime.Year));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 66, 13, out_datatime.Month));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 67, 13, out_datatime.Day));

                }
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 69, 13, calibrationInfo.CalFee));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 71, 13, calibrationInfo.RestrictedCondition));
                // Position 73 holds "No" only when the record's TestDataType is AsFound. Any other
                // value, including values other than AsLeft, writes "Yes".
                if (CalRecord.TestDataType == TestDataType.AsFound)
                {
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 73, 13, "No"));
                }
                else
                {
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 73, 13, "Yes"));
                }
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关校准的基础信息→Conclusion 子节点
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            // Hook for subclasses that add conclusion entries. The base version returns a fresh
            // empty list on every call.
            List<NPOIValue> returnList = new List<NPOIValue>();
            return returnList;
        }


        /// <summary>
        /// 获取证书导出缓存数据：有关校准的配置信息-->  暂未使用
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_ConfigInfo()
        {
            // This block is not virtual and returns a new empty list, so it cannot be extended by
            // overriding.
            List<NPOIValue> returnList = new List<NPOIValue>();
            return returnList;
        }


        /// <summary>
        /// 获取证书导出缓存数据：有关校准的配置信息-->校准实验室信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // A missing CalibrationInfo or LabInfo makes this block empty. The null-conditional
            // access avoids an exception in both cases.
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            CalibrationLabInfo labInfo = calibrationInfo?.LabInfo;
            if (labInfo != null)
            {
                // Lab fields use second index 15, at odd first-index values from 3 to 27, in the
                // order listed.
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 3, 15, labInfo.Name));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 5, 15, labInfo.Address));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 7, 15, labInfo.Contacts));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 9, 15, labInfo.Telephone));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 11, 15, labInfo.ZipCode));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 13, 15, labInfo.Fax));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 15, 15, labInfo.Website));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 15, labInfo.Email));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 19, 15, labInfo.CalPlace));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 21, 15, labInfo.GrantCertNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 23, 15, labInfo.ISOCertNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 25, 15, labInfo.LabCertNo));
                returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 15, labInfo.Remark));
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关校准的行业标准SerializableIndustryNorm信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            var industryNormList = calibrationInfo?.IndustryNormList;
            // Each norm i gets second index 17 + i, with six fields at first index 3 to 13. For
            // example, the second norm's code goes to (5, 18). A null or empty list adds nothing.
            if ((industryNormList != null) && (industryNormList.Count > 0))
            {
                for (int i = 0; i < industryNormList.Count; i++)
                {
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 3, 17 + i, industryNormList[i].Name));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 5, 17 + i, industryNormList[i].Code));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 7, 17 + i, industryNormList[i].ReleaseDate));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 9, 17 + i, industryNormList[i].ImplementationDate));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 11, 17 + i, industryNormList[i].Issuer));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 13, 17 + i, industryNormList[i].Description));
                }
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关校准的检定装置列表：CalibrationDeviceList
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();
            // The device list comes from CalRecord.TemperatureCalibrationDeviceList, not from
            // CalibrationInfo, so this block runs even when CalibrationInfo is null.
            var list = CalRecord.TemperatureCalibrationDeviceList;
            if ((list != null) && (list.Count > 0))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // Device i uses second index 24 + i, so the third device lands at 26. The
                    // fields then fill the odd first-index values from 3 up to 53.
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 3, 24 + i, list[i].DeviceName));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 5, 24 + i, list[i].DeviceNo));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 7, 24 + i, list[i].Manufacturer));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 9, 24 + i, list[i].Model));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 11, 24 + i, list[i].CertNo));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 13, 24 + i, list[i].DueDate));

                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 15, 24 + i, list[i].ManufactureDate));
                    // Slot 17 takes the first non-empty value, checked in this order: Uncertainty,
                    // PressureGauge_Accuracy, TempGrade, PressureGauge_Uncertainty,
                    // TempSensorUncertainty, the multimeter AccuracyInfo, then the dew-point
                    // AccuracyInfo. If none applies, no entry is written at 17 for that device.
                    if (!string.IsNullOrEmpty(list[i].Uncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, list[i].Uncertainty));
                    }
                    else if (!string.IsNullOrEmpty(list[i].PressureGauge_Accuracy))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, list[i].PressureGauge_Accuracy));
                    }
                    else if (!string.IsNullOrEmpty(list[i].TempGrade))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, list[i].TempGrade));
                    }
                    else if (!string.IsNullOrEmpty(list[i].PressureGauge_Uncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, list[i].PressureGauge_Uncertainty));
                    }
                    else if (!string.IsNullOrEmpty(list[i].TempSensorUncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, list[i].TempSensorUncertainty));
                    }
                    else if (list[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                    {
                        // TrimEnd with the characters of Environment.NewLine removes the whole
                        // trailing run of carriage returns and line feeds, not just one newline. A
                        // null AccuracyInfo stays null.
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, (list[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    }
                    else if (list[i].TechnicalIndicatorManager.GetDewpointMeterTechnicalIndicator() is DewpointMeterTechnicalIndicator)
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 17, 24 + i, (list[i].TechnicalIndicatorManager.GetDewpointMeterTechnicalIndicator() as DewpointMeterTechnicalIndicator).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    }
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 19, 24 + i, list[i].ExtendUncertainty));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 21, 24 + i, list[i].LabDeviceNo));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 23, 24 + i, list[i].CalDate));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 25, 24 + i, list[i].Remark));
                    // Slot 27 holds the range: StandardRange if non-empty, else a non-null
                    // TempRange, else Multimeter_Range. When all three are missing, nothing is
                    // written there.
                    if (!string.IsNullOrEmpty(list[i].StandardRange))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 24 + i, list[i].StandardRange));
                    }
                    else if (list[i].TempRange != null)
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 24 + i, list[i].TempRange));
                    }
                    else if (!string.IsNullOrEmpty(list[i].Multimeter_Range))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 27, 24 + i, list[i].Multimeter_Range));
                    }
                    // Slot 29 repeats the accuracy class on its own: PressureGauge_Accuracy, else
                    // TempGrade. For example, a device with only TempGrade set shows it at both 17
                    // and 29.
                    if (!string.IsNullOrEmpty(list[i].PressureGauge_Accuracy))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 29, 24 + i, list[i].PressureGauge_Accuracy));
                    }
                    else if (!string.IsNullOrEmpty(list[i].TempGrade))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 29, 24 + i, list[i].TempGrade));
                    }
                    // Slot 31 repeats the uncertainty chain without the accuracy fields. A device
                    // whose Uncertainty is set therefore has that value at both 17 and 31.
                    if (!string.IsNullOrEmpty(list[i].Uncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 24 + i, list[i].Uncertainty));
                    }
                    else if (!string.IsNullOrEmpty(list[i].PressureGauge_Uncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 24 + i, list[i].PressureGauge_Uncertainty));
                    }
                    else if (!string.IsNullOrEmpty(list[i].TempSensorUncertainty))
                    {
                        returnList.Add(new NPOIValue(this.CoverHideSheetName, 31, 24 + i, list[i].TempSensorUncertainty));
                    }
                    // The remaining fields are written on every pass, whether or not they hold
                    // values, so empty or null values still produce entries.
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 33, 24 + i, list[i].Multimeter_Measurement));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 35, 24 + i, list[i].Multimeter_Source));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 37, 24 + i, list[i].Multimeter_Other));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 39, 24 + i, list[i].PressureController_Range));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 41, 24 + i, list[i].PressureController_ControlVolatility));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 43, 24 + i, list[i].PressureController_Other));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 45, 24 + i, list[i].TraceabilityInstitution));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 47, 24 + i, list[i].TraceabilityStandard));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 49, 24 + i, list[i].STDTraceabilityInstitution));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 51, 24 + i, list[i].STDTraceabilityStandard));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, 53, 24 + i, list[i].SocialPubSTDCertNo));
                }
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：有关校准的计量标准MeasurementStandardInfo列表
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetCoverInfo_CalibrationInfo_MeasurementStandardInfo()
        {
            // Measurement standards start at first index 27 and second index 17 + i, with uneven
            // offsets between fields. For example, entry 1 has its name at (27, 18), its
            // certificate number at (30, 18) and its remark at (58, 18).
            List<NPOIValue> returnList = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            var list = calibrationInfo?.MeasurementStandarList;
            if ((list != null) && (list.Count > 0))
            {
                // The start positions are locals. Changing them shifts this whole block together,
                // and the template reading these values must move with it.
                int columnIndex = 27;
                int rowIndex = 17;
                for (int i = 0; i < list.Count; i++)
                {

                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex, rowIndex + i, list[i].Name));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 3, rowIndex + i, list[i].CertNo));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 4, rowIndex + i, list[i].CertNoP));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 6, rowIndex + i, list[i].SN));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 8, rowIndex + i, list[i].State));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 10, rowIndex + i, list[i].Range));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 12, rowIndex + i, list[i].Accuracy));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 14, rowIndex + i, list[i].AssessUnit));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 15, rowIndex + i, list[i].BeAssessUnit));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 17, rowIndex + i, list[i].ApprovalAuthority));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 19, rowIndex + i, list[i].ProfessionalField));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 21, rowIndex + i, list[i].PersonInCharge));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 23, rowIndex + i, list[i].MaintainDepartment));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 25, rowIndex + i, list[i].DueDate));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 26, rowIndex + i, list[i].DueDateP));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 28, rowIndex + i, list[i].IssueDate));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 29, rowIndex + i, list[i].IssueDateP));
                    returnList.Add(new NPOIValue(this.CoverHideSheetName, columnIndex + 31, rowIndex + i, list[i].Remark));
                }
            }
            return returnList;
        }

        /// <summary>
        /// 所有sheet页名称
        /// </summary>
        public virtual List<string> AllSheetNames => new List<string>();

        /// <summary>
        /// 获取待导出的模板sheet页名称
        /// </summary>
        /// <param name="info">证书Excel数据信息类</param>
        /// <returns></returns>
        public virtual List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // The base class keeps no template sheets. Subclasses return the names to export for
            // the given info.
            return new List<string>();
        }

        /// <summary>
        /// 获取待删除的模板sheet页名称
        /// </summary>
        /// <param name="excel">证书Excel数据信息类</param>
        /// <returns></returns>
        public virtual List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo excel)
        {
            // The base class marks nothing for deletion. Subclasses decide which template sheets
            // to drop.
            return new List<string>();
        }

        protected List<string> ConvertLanguageResourceToSheetName(string languageResource,bool isSensor)
        {
            // & on two bools is a logical AND that evaluates both sides. Only when the global flag
            // and isSensor are both true is each localized name given the "_T" suffix. For
            // example, a key that resolves to "Data" yields ["Data_T"] instead of ["Data"].
            if (GlobalParam.Instance.IsFoolCalibrationMode & isSensor)
            {
                // The input list has exactly one key, so the loop runs once and replaces the plain
                // name rather than adding a second entry.
                var listName = ConvertLanguageResourceToSheetNameBase(new List<string> { languageResource });
                for (int i = 0; i < listName.Count; i++)
                {
                    listName[i]= listName[i]+"_T";
                }
                return listName;
            }
            else
            {
                return ConvertLanguageResourceToSheetNameBase(new List<string> { languageResource });
            }
        }
        /// <summary>
        /// 将cal-硬编码通过语言转化为sheetname
        /// </summary>
        /// <param name="languageResource">语言名称</param>
        /// <returns>语言</returns>
        protected List<string> ConvertLanguageResourceToSheetName(string languageResource)
        {
            // Single-key form with no suffix handling. It always returns a one-element list
            // holding the localized text.
            return ConvertLanguageResourceToSheetNameBase(new List<string> { languageResource });
        }

        /// <summary>
        /// 将cal-硬编码通过语言转化为sheetname
        /// </summary>
        /// <param name="languageResources">语言资源列表</param>
        /// <param name="isJJG">是否是计量依据</param>
        /// <returns>sheetName</returns>
        protected List<string> ConvertLanguageResourceToSheetName(List<string> languageResources, bool isJJG)
        {
            // When isJJG is true, the localized names are returned as they are. Otherwise each
            // name is followed by its "_T" variant, which doubles the list: ["A", "B"] becomes
            // ["A", "A_T", "B", "B_T"].
            List<string> SheetNames = ConvertLanguageResourceToSheetNameBase(languageResources);
            if (isJJG)
                return SheetNames;//返回保留手持件的检定方法
            else
            {
                List<string> result = new List<string>();
                for (int i = 0; i < SheetNames.Count; i++)
                {
                    result.Add(SheetNames[i]);
                    result.Add(SheetNames[i] + "_T");
                }
                return result;
            }
        }

        /// <summary>
        /// 将cal-硬编码通过语言转化为sheetname
        /// </summary>
        /// <param name="languageResources">语言资源列表</param>
        /// <returns>语言</returns>
        protected List<string> ConvertLanguageResourceToSheetNameBase(List<string> languageResources)
        {
            // A null input gives an empty list. Otherwise each key is resolved in order, so the
            // output matches the input position by position, duplicates included.
            List<string> resSheetNames = new List<string>();
            if (languageResources != null)
            {
                foreach (var lr in languageResources)
                {
                    resSheetNames.Add(LanguageHelper.Instance.GetString(lr));
                }
            }
            return resSheetNames;
        }

        /// <summary>
        /// 获取不含单位的字符串
        /// </summary>
        /// <param name="str">带单位的字符</param>
        /// <returns>不含单位的字符串</returns>
        public static string ConvertToStringWithoutUnit(string str)
        {
            // A null or empty input is returned unchanged, so callers get back the same null or
            // empty string.
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            double value;
            // oldValue starts as the input with all whitespace removed. It is the result whenever
            // the input does not start like a number or a separator stops parsing. The later
            // parsing works on str, which still has its spaces.
            string oldValue = Regex.Replace(str, @"\s", "");//去除空格
            char symbol;
            bool hasSymbol = false;
            int index = -1;

            if (str.Length > 0)
            {
                // The pattern has no end anchor, so it only tests the start: an optional '+', '|'
                // or '±', then a digit or a '-' followed by a digit. An input such as "abc" fails
                // the test and comes back with its whitespace removed.
                if (!Regex.IsMatch(str, @"^[+|±]?([0-9]|-[0-9])+([.]?[0-9]+[,]?|[,]?[0-9]+[.]?|[0-9]*)[0-9]*[a-zA-Z]*"))//讨论详见ums-10115,只正则前面+或-，不考虑-在后面
                {
                    return oldValue;
                }

                // A leading sign is cut off before parsing and put back at the end. For example,
                // "-12.5mm" is parsed as "12.5mm".
                symbol = str[0];
                if (symbol==0x2b||symbol==0x2d||symbol==0xb1)//比较加号、减号、正负号
                {
                    hasSymbol = true;
                    str = str.Substring(1, str.Length - 1);
                }
                // Grows a prefix one character at a time and tests it with double.TryParse in the
                // current culture, recording the last index that still parses. With "12.5mm", the
                // prefixes "1", "12", "12." and "12.5" parse, then "12.5m" fails on a letter, so
                // index is 3.
                for (int i = 0; i < str.Length; i++)
                {
                    string temp = str.Substring(0, i + 1);
                    if (!double.TryParse(temp, out value))
                    {
                        // A failure on '.' or ',' returns the whitespace-free input instead of a
                        // number. For example, "1..2" fails at the second dot and comes back as
                        // "1..2".
                        if (str[i] == '.' || str[i] == ',')
                        {
                            return oldValue;
                        }
                        else
                        {
                            break;
                        }
                    }
                    index = i;
                }
                // Keeps the longest prefix that parses. If even the first character fails, index
                // stays -1 and the number part is empty.
                oldValue = str.Substring(0, index + 1);
                if (hasSymbol)
                {
                    // The stripped sign goes back in front. For example, "±0.1%" becomes "±0.1"
                    // and "-12.5mm" becomes "-12.5".
                    oldValue = $"{symbol}{oldValue}";
                }
            }

            return oldValue;
        }

        /// <summary>
        /// 【内部函数】 获取校准项检定结论配置文本
        /// </summary>
        /// <param name="calItemStatus">  </param>
        /// <param name="code"></param>
        /// <param name="isGetTxt"> true 获取Txt 值，false获取Description值 </param>
        /// <returns></returns>
        public string  GetCalItemSettingTxt(CalibrationRecordTestItemStatus calItemStatus,string code, bool isGetTxt = true)
        {
            var returnTxt =string.Empty;

            // The configured text is found through a chain of lookups. First comes the setting
            // whose SubType equals the UUT configuration ID and whose Tag equals its type ID as
            // text. Its JSON value is parsed, then the item with the matching code is found, then
            // the result entry for the record's business type and this status. A miss at any step
            // leaves the text empty.
            if (GlobalParam.Instance.CertResultSettting != null)
            {
                // CalRecord and its UUTConfiguration must be set. FirstOrDefault keeps only the
                // first matching setting, so later duplicates are ignored.
                SystemSet sys = GlobalParam.Instance.CertResultSettting.Where(t => t.SubType == CalRecord.UUTConfiguration.ID && t.Tag == CalRecord.UUTConfiguration.UUTTypeID.ToString()).FirstOrDefault();
                if (sys != null)
                {
                    //ums-9489 3240无源测试结论格式查看
                    ConfigurationTestResultSetting configuration = JSONHelper.ParseFormByJson<ConfigurationTestResultSetting>(sys.Value);
                    if(configuration != null && configuration.CalibrationItemSettings!=null)
                    {
                        CalibrationItemSetting calibrationItemSetting = configuration.CalibrationItemSettings.Where(t =>t.Code == code).FirstOrDefault();
                        if(calibrationItemSetting !=null && calibrationItemSetting.ResultSettings != null)
                        {
                            // The business type is read from CalRecord.CalibrationInfo, not from
                            // the certificate, so CalibrationInfo and its BusinessType must be
                            // non-null here.
                            ResultSetting config = calibrationItemSetting.ResultSettings.Where(t => t.BizID == CalRecord.CalibrationInfo.BusinessType.TypeID && t.StatusID == calItemStatus.StatusID).FirstOrDefault();
                            if(config!=null)
                            {
                                // isGetTxt chooses between the short text and the longer
                                // description from the same matched entry.
                                if(isGetTxt)     returnTxt = config.Txt;
                                else             returnTxt = config.Description;
                            }

                        }
                    }

                }
            }

            //默认结论值
            if(string.IsNullOrEmpty(returnTxt))
            {
                // The fallback also runs when the configured text exists but is empty. Only
                // business type IDs 100, 200 and 300 get defaults: status 20 maps to PASS and
                // status 30 to UNPASS.
                switch (CalRecord.CalibrationInfo.BusinessType.TypeID)
                {
                    case 100:
                    case 200:
                    case 300:

                        if (calItemStatus.StatusID == 20)
                        {
                            returnTxt = DefaultDescription.PASS;
                        }
                        else if (calItemStatus.StatusID == 30)
                        {
                            returnTxt = DefaultDescription.UNPASS;
                        }
                        else
                        {
                            // Any other status gets NOTCAL only for text requests. Description
                            // requests leave the value empty here and fall through to the final
                            // fallback.
                            if (isGetTxt)
                                returnTxt = DefaultDescription.NOTCAL;
                        }
                        break;
                    default:
                        break;
                }

            }          
            // The last resort is the status object's ToString. For example, a description request
            // for business type 100 with any status other than 20 or 30 returns that string.
            return  string.IsNullOrEmpty(returnTxt)? calItemStatus.ToString(): returnTxt; 
        }

        /// <summary>
        /// 【内部函数】 获取校准项检定结论配置文本
        /// </summary>
        /// <param name="resultItem">          </param>
        /// <returns></returns>
        public string GetCalItemSettingTxt(TestResultItemBase resultItem)
        {
            // Text form, reading the status and item code from the result item. resultItem must be
            // non-null.
            return GetCalItemSettingTxt(resultItem.TestItemStatus, resultItem.CalibrationItemCode, true);
        }

        /// <summary>
        /// 【内部函数】 获取校准项检定结论配置文本描述
        /// </summary>
        /// <param name="resultItem">          </param>
        /// <returns></returns>
        public string GetCalItemSettingDescription(TestResultItemBase resultItem)
        {
            // Description form, with the same inputs as the text wrapper but passing false for
            // isGetTxt.
            return GetCalItemSettingTxt(resultItem.TestItemStatus, resultItem.CalibrationItemCode, false);
        }

        #region 不确定度

        #region 核查对特定sheet数据赋值

        /// <summary>
        /// 获取不确定度导出缓存数据
        /// </summary>
        /// <param name="record">校准证书Model1</param>
        /// <param name="certificate">校准证书Model2</param>
        /// <returns></returns>
        public virtual List<NPOIValue> GetUncertaintyNPOIData(UncertaintyEvaluationRecord record, Certificate certificate)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // With a certificate, this reuses the virtual GetNPOIData, which sets Certificate and
            // CalRecord and brings in any subclass data. Without one, only CalRecord is taken from
            // the record, and Certificate keeps whatever value it had before.
            if (certificate != null)
            {
                returnList = this.GetNPOIData(certificate);
            }
            else
            {
                CalRecord = record.CalRecord;
            }

            // The uncertainty record must be stored before the helpers below run, because each of
            // them reads UncertaintyRecord instead of taking a parameter.
            UncertaintyRecord = record;
           
            // Order of the appended blocks: base info, profile, selected set-point data, public
            // values, then the reference devices on the Info sheet.
            returnList.AddRange(GetUncertaintyBaseInfo());//不确定度基础信息
            returnList.AddRange(GetUncertaintyProfileInfo());//不确定度测量规范信息
            returnList.AddRange(GetUncertaintyData());//不确定度Data项核查信息
            returnList.AddRange(GetPublicInfo());//不确定度领域公共

            //公共检定设备信息是被检验设备信息
            returnList.AddRange(GetUncertaintyCalibrationDeviceList(record));

            return returnList;
        }

        /// <summary>
        /// 获取校准证书导出缓存数据：有关校准的检定装置列表：CalibrationDeviceList
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetUncertaintyCalibrationDeviceList(UncertaintyEvaluationRecord record)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();
            // Only UUT types with ClassID 200 get device entries. For every other type the list is
            // empty. UUTInfo and UUTType are dereferenced without checks.
            if (record.CalRecord.UUTInfo.UUTType.ClassID == 200)
            {
                List<LabDevice> list = new List<LabDevice>();
                List<LabDevice> equipList = new List<LabDevice>();

                // sheet中存储的数据读取
                double setpoint = UncertaintyRecord.EvaluationData.SelectedSetPointData.SetPoint;
                // The record's TestData is cast with as to TemperatureTestData and used at once,
                // so for this UUT class it must be that type. Each FirstOrDefault takes the first
                // test item of the wanted kind.
                TemperatureIndicatorTestDataItemBase indicatorTestDataItemBase = (record.CalRecord.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureIndicatorTestDataItemBase) as TemperatureIndicatorTestDataItemBase;
                TemperatureSwitchTestDataItemBase switchTestDataItemBase = (record.CalRecord.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TemperatureSwitchTestDataItemBase) as TemperatureSwitchTestDataItemBase;
                TestDataItemBase<TemperatureSwitchActionRecoverySetPointData> switchActionRecoveryTestDataItemBase = (record.CalRecord.TestData as TemperatureTestData).TestItems.FirstOrDefault(t => t is TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>) as TestDataItemBase<TemperatureSwitchActionRecoverySetPointData>;
                // The first item kind that exists wins, checked in this order: indicator, switch,
                // then action/recovery. If an indicator item exists but has no point at the set
                // point, the switch items are not consulted.
                if (indicatorTestDataItemBase != null)
                {
                    var setPointDatumFinalResult = indicatorTestDataItemBase.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (setPointDatumFinalResult != null)
                    {
                        // GetReferences fills two lists. Only equipList is exported below, and the
                        // second list is used only in the branch conditions.
                        setPointDatumFinalResult.GetReferences(out equipList, out list);
                    }
                }
                else if (switchTestDataItemBase != null && (list == null || list.Count <= 0))
                {
                    var sPointDatumFinalResult = switchTestDataItemBase.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (sPointDatumFinalResult != null)
                    {
                        sPointDatumFinalResult.GetReferences(out equipList, out list);
                    }
                }
                else if (switchActionRecoveryTestDataItemBase != null && (list == null || list.Count <= 0))
                {
                    var sPointDatumFinalResult = switchActionRecoveryTestDataItemBase.SetPointDatas.FirstOrDefault(p => p.CalibrationPoint.SetPoint == setpoint);
                    if (sPointDatumFinalResult != null)
                    {
                        sPointDatumFinalResult.GetReferences(out equipList, out list);
                    }
                }

                // The devices go to the Info sheet, not the cover sheet, at second index 26 + i.
                // The field layout follows the cover device list, with a shorter fallback chain
                // for slot 17.
                if ((equipList != null) && (equipList.Count > 0))
                {

                    for (int i = 0; i < equipList.Count; i++)
                    {
                        returnList.Add(new NPOIValue(this.InfoSheetName, 3, 26 + i, equipList[i].DeviceName));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 5, 26 + i, equipList[i].DeviceNo));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 7, 26 + i, equipList[i].Manufacturer));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 9, 26 + i, equipList[i].Model));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 11, 26 + i, equipList[i].CertNo));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 13, 26 + i, equipList[i].DueDate));

                        returnList.Add(new NPOIValue(this.InfoSheetName, 15, 26 + i, equipList[i].ManufactureDate));
                        // Slot 17 takes the first available value in this order: Uncertainty,
                        // TempGrade, TempSensorUncertainty, then the multimeter AccuracyInfo with
                        // its trailing newline characters trimmed.
                        if (!string.IsNullOrEmpty(equipList[i].Uncertainty))
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 17, 26 + i, equipList[i].Uncertainty));
                        }
                        else if (!string.IsNullOrEmpty(equipList[i].TempGrade))
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 17, 26 + i, equipList[i].TempGrade));
                        }
                        else if (!string.IsNullOrEmpty(equipList[i].TempSensorUncertainty))
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 17, 26 + i, equipList[i].TempSensorUncertainty));
                        }
                        else if (equipList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 17, 26 + i, (equipList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                        }
                        returnList.Add(new NPOIValue(this.InfoSheetName, 19, 26 + i, equipList[i].ExtendUncertainty));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 21, 26 + i, equipList[i].LabDeviceNo));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 23, 26 + i, equipList[i].CalDate));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 25, 26 + i, equipList[i].Remark));
                        // Slot 27 holds the multimeter measurement range, trimmed, when the
                        // electric indicator has the multimeter type. Otherwise it holds
                        // TempRange, even when that is null.
                        if (equipList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 27, 26 + i, (equipList[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo).MeasureRangeInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                        }
                        else
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 27, 26 + i, equipList[i].TempRange));
                        }
                        // Unlike the cover version, slots 29 and 31 are written on every pass from
                        // TempGrade and TempSensorUncertainty.
                        returnList.Add(new NPOIValue(this.InfoSheetName, 29, 26 + i, equipList[i].TempGrade));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 31, 26 + i, equipList[i].TempSensorUncertainty));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 33, 26 + i, equipList[i].Multimeter_Measurement));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 35, 26 + i, equipList[i].Multimeter_Source));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 37, 26 + i, equipList[i].Multimeter_Other));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 39, 26 + i, equipList[i].PressureController_Range));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 41, 26 + i, equipList[i].PressureController_ControlVolatility));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 43, 26 + i, equipList[i].PressureController_Other));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 45, 26 + i, equipList[i].TraceabilityInstitution));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 47, 26 + i, equipList[i].TraceabilityStandard));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 49, 26 + i, equipList[i].STDTraceabilityStandard));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 51, 26 + i, equipList[i].STDTraceabilityInstitution));
                        returnList.Add(new NPOIValue(this.InfoSheetName, 53, 26 + i, equipList[i].SocialPubSTDCertNo));

                        // The sensor indicator is cast with as to two different types. A cast
                        // gives null when the type does not match, so a device matching neither
                        // writes nothing at 55. The ?. also allows a null manager here.
                        var sensorIndicator = equipList[i].TechnicalIndicatorManager?.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
                        var rtdIndicator = equipList[i].TechnicalIndicatorManager?.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;
                        if (sensorIndicator != null)
                        {
                            // A header text goes to the fixed position (55, 25), just before the
                            // first device at 26. Each device's values are joined with
                            // TABCHARACTER in the same order as the header names: eight SPRT
                            // fields.
                            returnList.Add(new NPOIValue(this.InfoSheetName, 55, 25, $"SPRT:\r\nW100{TABCHARACTER}W660_323{TABCHARACTER}a{TABCHARACTER}b{TABCHARACTER}c{TABCHARACTER}d{TABCHARACTER}a4(a5){TABCHARACTER}b4(b5)\r\nCVD:\r\nR0{TABCHARACTER}a{TABCHARACTER}b{TABCHARACTER}c"));
                            returnList.Add(new NPOIValue(this.InfoSheetName, 55, 26 + i, $"{sensorIndicator.W100}{TABCHARACTER}{sensorIndicator.W660_323}{TABCHARACTER}{sensorIndicator.a}{TABCHARACTER}{sensorIndicator.b}{TABCHARACTER}{sensorIndicator.c}{TABCHARACTER}{sensorIndicator.d}{TABCHARACTER}{sensorIndicator.a4}{TABCHARACTER}{sensorIndicator.b4}"));
                        }

                        // For this indicator type, four values are written: R0, a, b and c, joined
                        // with the same separator. The header entry is added again at the same
                        // fixed position.
                        if (rtdIndicator != null)
                        {
                            returnList.Add(new NPOIValue(this.InfoSheetName, 55, 25, $"SPRT:\r\nW100{TABCHARACTER}.W660_323{TABCHARACTER}a{TABCHARACTER}b{TABCHARACTER}c{TABCHARACTER}d{TABCHARACTER}a4(a5){TABCHARACTER}b4(b5)\r\nCVD:\r\nR0{TABCHARACTER}a{TABCHARACTER}b{TABCHARACTER}c"));
                            returnList.Add(new NPOIValue(this.InfoSheetName, 55, 26 + i, $"{rtdIndicator.R0}{TABCHARACTER}{rtdIndicator.a}{TABCHARACTER}{rtdIndicator.b}{TABCHARACTER}{rtdIndicator.c}"));
                        }
                    }
                }
            }


            return returnList;
        }

        /// <summary>
        /// 获取校准证书导出缓存数据：有关校准的基础信息
        /// </summary>
        /// <returns></returns>
        public virtual List<NPOIValue> GetUncertaintyBaseInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();


            // Without an uncertainty record there is nothing to export, and an empty list is
            // returned.
            if (UncertaintyRecord == null)
            {
                return returnList;
            }

            // Base uncertainty fields use second index 1. CreateDate can be null, so ?. passes
            // null for its year, month and day instead of throwing. CurrentUUTType is dereferenced
            // directly.
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 3, 1, UncertaintyRecord.DataNo));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 5, 1, UncertaintyRecord.CurrentUUTType.Name));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 7, 1, UncertaintyRecord.CreateDate));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 8, 1, UncertaintyRecord.CreateDate?.Year));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 9, 1, UncertaintyRecord.CreateDate?.Month));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 10, 1, UncertaintyRecord.CreateDate?.Day));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 11, 1, UncertaintyRecord.Operator));
            // Only the first industry norm is exported. An empty norm list gives null for both
            // code and name, but UUTConfiguration and IndustryNorms themselves must be non-null.
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 13, 1, UncertaintyRecord.UUTConfiguration.IndustryNorms.FirstOrDefault()?.Code));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 15, 1, UncertaintyRecord.UUTConfiguration.IndustryNorms.FirstOrDefault()?.Name));
            return returnList;
        }

        /// <summary>
        /// 获取校准证书导出缓存数据：不确定度测量规范信息的剖面信息
        /// </summary>
        /// <returns></returns>
        public virtual List<NPOIValue> GetUncertaintyProfileInfo()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();
            // Each of the three levels can be missing. Any null returns an empty list, so the
            // profile block is optional.
            if ((UncertaintyRecord == null) || (UncertaintyRecord.EvaluationData == null) || (UncertaintyRecord.EvaluationData.Profile == null))
            {
                return returnList;
            }

            // Profile values use second index 4: the number of set points, the two decimal-digit
            // settings and the unit.
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 3, 4, UncertaintyRecord.EvaluationData.Profile.SetPoints.Count));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 5, 4, UncertaintyRecord.EvaluationData.Profile.UncertaintyDecimalDigit));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 6, 4, UncertaintyRecord.EvaluationData.Profile.ExUncertaintyDecimalDigit));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 7, 4, UncertaintyRecord.EvaluationData.Profile.Unit));

            // SelectedSetPointData is dereferenced without a check, so it must be set whenever a
            // profile exists. The model block is skipped when no evaluation model is attached.
            if (UncertaintyRecord.EvaluationData.SelectedSetPointData.EvaluationModel != null)
            {
                UncertaintyModel model = UncertaintyRecord.EvaluationData.SelectedSetPointData.EvaluationModel;

                returnList.Add(new NPOIValue(this.UncertaintySheetName, 29, 4, model.Name));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, 31, 4, model.Description));

                // With a calibration record, the unit is resolved against that record. Without
                // one, it falls back to the unit info's ToString.
                if (UncertaintyRecord.CalRecord != null)
                {
                    returnList.Add(new NPOIValue(this.UncertaintySheetName, 33, 4, model.UncertaintyUnitInfo.GetUnit(UncertaintyRecord.CalRecord)));
                }
                else
                {
                    returnList.Add(new NPOIValue(this.UncertaintySheetName, 33, 4, model.UncertaintyUnitInfo.ToString()));
                }
          
                returnList.Add(new NPOIValue(this.UncertaintySheetName, 35, 4, model.InclusionFactor));
                // Writes how many components the model defines, not how many component results the
                // selected set point holds.
                returnList.Add(new NPOIValue(this.UncertaintySheetName, 37, 4, model.Components.Count));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, 39, 4, model.CreateDate));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, 41, 4, model.UpdateDate));
            }
            return returnList;
        }

        /// <summary>
        /// 获取校准证书导出缓存数据：不确定度Data信息
        /// </summary>
        /// <returns></returns>
        public virtual List<NPOIValue> GetUncertaintyData()
        {
            List<NPOIValue> returnList = new List<NPOIValue>();

            // Only the selected set point is written. A missing record or evaluation data gives an
            // empty list.
            if ((UncertaintyRecord == null) || (UncertaintyRecord.EvaluationData == null))
            {
                return returnList;
            }

            //当前只写入选中设定点的数据
            int sheetIndex = 0;
            SetPointEvaluationData set = UncertaintyRecord.EvaluationData.SelectedSetPointData;

            // sheetIndex is 0, so the group starts at first index 5 and the set point sits at 3.
            // Each step of sheetIndex would move both by 30; a value of 1 would give 35 and 33.
            int columnIndex = 5 + (sheetIndex * 30);//每30列为1组
            // The set point and its unit go to second index 6 and 12 at the set-point position.
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 3 + sheetIndex * 30, 6, set.SetPoint));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, 3 + sheetIndex * 30, 12, set.SetPointUnit));


            // Summary values use second index 7 at fixed offsets from columnIndex. The expanded
            // uncertainty appears at both +2 and +3, and the unit at both +6 and +7.
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex, 7, set.StandardUncertaintyString));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 1, 7, set.StandardUncertaintyString2));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 2, 7, set.ExpandedUncertaintyString));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 3, 7, set.ExpandedUncertaintyString));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 4, 7, set.InclusionFactor));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 6, 7, set.UncertaintyUnit));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 7, 7, set.UncertaintyUnit));
            returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 8, 7, set.RelativeUncertaintyString));
            // Component i goes to second index 9 + i. For example, the third component is at 11.
            // Each one takes name, result, sensitivity, weighted result, distribution and
            // evaluation type.
            for (int i = 0; i < set.ComponentDatas.Count; i++)
            {
                SingleComponentDataBase evaluationData = set.ComponentDatas[i];

                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex, 9 + i, evaluationData.Component.Name));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 2, 9 + i, evaluationData.ResultString));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 4, 9 + i, evaluationData.Sensitivity));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 6, 9 + i, evaluationData.ResultWithSensitivity));
                // Type A components write "/" for the distribution. Every other evaluation type
                // writes the converted distribution name.
                var enum_btype = "/";
                if (evaluationData.Component.EvaluationBaseType != DomainModel.Uncertainty.EvaluationTypeEnum.TypeA)
                {
                    enum_btype = DistributionTypeEnumHelper.ConvertEnumToString(evaluationData.Component.DistributionType);
                }
                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 8, 9 + i, enum_btype));
                returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 10, 9 + i, EvaluationTypeEnumHelper.ConvertEnumToString(evaluationData.Component.EvaluationBaseType)));
                // The custom formula is written only when the component data is a
                // TypeBComponentData. All other components leave offset +12 unwritten.
                if (evaluationData.Component.ComponentDatas != null && evaluationData.Component.ComponentDatas is TypeBComponentData)
                    returnList.Add(new NPOIValue(this.UncertaintySheetName, columnIndex + 12, 9 + i, ((TypeBComponentData)evaluationData.Component.ComponentDatas).CustomFormula));
            }

            return returnList;
        }

        /// <summary>
        /// 获取组合分量数据
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<object, object> GetComponentDatasDic()
        {
            // Builds a dictionary of string keys made by GetKey for the selected set point only.
            // The set-point index is fixed at 1, so every key starts with "S1".
            Dictionary<object, object> returnList = new Dictionary<object, object>();
            if ((UncertaintyRecord == null) || (UncertaintyRecord.EvaluationData == null))
            {
                return returnList;
            }

            int setPointIndex = 1;
            SetPointEvaluationData set = UncertaintyRecord.EvaluationData.SelectedSetPointData;
            // SelectedSetPointData must be non-null. Each top-level component adds its entries
            // into the same dictionary.
            foreach (SingleComponentDataBase s in set.ComponentDatas)
            {

                GetSingleComponentDataDics(s, setPointIndex, returnList);
            }
            return returnList;
        }

        private void GetSingleComponentDataDics(SingleComponentDataBase cpData, int setPointIndex, Dictionary<object, object> dic)
        {
            if (dic == null) dic = new Dictionary<object, object>();
            string compCode = cpData.Component.Code;
            // Every component adds "I" keys 1 to 8. Dictionary.Add throws on a duplicate key, so
            // component codes must be unique across the whole tree, nested compound parts
            // included.
            dic.Add(GetKey(setPointIndex, compCode, "I", 1), cpData.BindingIndex);
            dic.Add(GetKey(setPointIndex, compCode, "I", 2), cpData.Component.Name);
            dic.Add(GetKey(setPointIndex, compCode, "I", 3), cpData.ResultString);
            dic.Add(GetKey(setPointIndex, compCode, "I", 4), cpData.Sensitivity);
            dic.Add(GetKey(setPointIndex, compCode, "I", 5), cpData.ResultWithSensitivity);
            dic.Add(GetKey(setPointIndex, compCode, "I", 6), DistributionTypeEnumHelper.ConvertEnumToString(cpData.Component.DistributionType));
            dic.Add(GetKey(setPointIndex, compCode, "I", 7), EvaluationTypeEnumHelper.ConvertEnumToString(cpData.Component.EvaluationBaseType));
            dic.Add(GetKey(setPointIndex, compCode, "I", 8), cpData.UncertaintyUnit);

            if (cpData is TypeAEvaluationData)//重复性
            {
                TypeAEvaluationData typeA = cpData as TypeAEvaluationData;
                // Type A components add "A" keys 1 to 4. Then each group i uses (i+1)*100 for its
                // average and (i+1)*100+j+1 for reading j. For example, group 2 reading 3 has
                // index 203.
                dic.Add(GetKey(setPointIndex, compCode, "A", 1), typeA.GroupDatas.Count);
                dic.Add(GetKey(setPointIndex, compCode, "A", 2), typeA.CollectionTimes);
                dic.Add(GetKey(setPointIndex, compCode, "A", 3), typeA.RealCollectionTimes);
                dic.Add(GetKey(setPointIndex, compCode, "A", 4), typeA.TestStandardDeviationString);
                for (int i = 0; i < typeA.GroupDatas.Count; i++)
                {
                    SingleGroupRepeatabiletyData groupData = typeA.GroupDatas[i];
                    dic.Add(GetKey(setPointIndex, compCode, "A", (i + 1) * 100), groupData.AverageString);
                    for (int j = 0; j < groupData.Datas.Count; j++)
                    {
                        // Keys stay distinct only while each group holds fewer than 100 readings,
                        // because reading 100 of one group would produce the next group's average
                        // index.
                        dic.Add(GetKey(setPointIndex, compCode, "A", (i + 1) * 100 + j + 1), groupData.Datas[j].BindingString);
                    }
                }
            }
            else if (cpData is TypeBEvaluationData)//自由项
            {
                // Type B components add "B" keys 0 to 2: the text form, the source count and the
                // formula. Then source i takes (i+1)*100 plus 0 to 5. For example, the second
                // source's name has index 202.
                TypeBEvaluationData typeB = cpData as TypeBEvaluationData;
                dic.Add(GetKey(setPointIndex, compCode, "B", 0), typeB.GetString());
                dic.Add(GetKey(setPointIndex, compCode, "B", 1), typeB.SourceDatas.Count);
                dic.Add(GetKey(setPointIndex, compCode, "B", 2), typeB.Formula);
                for (int i = 0; i < typeB.SourceDatas.Count; i++)
                {
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100), typeB.SourceDatas[i].GetString(typeB.IsMultiDatas));
                    // Stores the 1-based position of the source, so the template can number the
                    // sources.
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100 + 1), (i + 1));
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100 + 2), typeB.SourceDatas[i].Name);
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100 + 3), typeB.SourceDatas[i].Code);
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100 + 4), typeB.SourceDatas[i].Value);
                    dic.Add(GetKey(setPointIndex, compCode, "B", (i + 1) * 100 + 5), typeB.SourceDatas[i].UnitString);
                }              
            }
            else
            if (cpData is TypeCompoundEvaluationData)//组合分量
            {
                TypeCompoundEvaluationData typeComp = cpData as TypeCompoundEvaluationData;
                foreach (SingleComponentDataBase s in typeComp.SubDatas)
                {
                    GetSingleComponentDataDics(s, setPointIndex, dic);
                }
            }
        }

        /// <summary>
        /// 获取key
        /// </summary>
        /// <param name="setPointIndex"></param>
        /// <param name="code"></param>
        /// <param name="dataType"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private string GetKey(int setPointIndex, string code, string dataType, int index)
        {
            // Joins the parts without separators. For example, set point 1, code "U1", type "I"
            // and index 3 give "S1U1I3".
            return $"S{setPointIndex}{code}{dataType}{index}";
        }


        /// <summary>
        /// 获取校准证书导出缓存数据：公共信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetPublicInfo()
        {
            // Public values are named entries, not indexed ones. The operator is null when nobody
            // is logged in, and OPRTIME is the time of this call.
            List<NPOIValue> returnList = new List<NPOIValue>
            {
                new NPOIValue("OPERATOR", GlobalParam.Instance.LoginUser?.UserName) { SheetName = this.PublicInfoSheetName },
                new NPOIValue("OPRTIME", DateTime.Now) { SheetName = this.PublicInfoSheetName }
            };

            // CalRecord must be set. A null UUTInfo gives empty strings for both DUT number names,
            // which carry the same value.
            UUTBaseInfo uutInfo = CalRecord.UUTInfo;
            returnList.Add(new NPOIValue("DUTNo", uutInfo?.DUTNo ?? string.Empty) { SheetName = this.PublicInfoSheetName });
            returnList.Add(new NPOIValue("UUTDUTNo", uutInfo?.DUTNo ?? string.Empty) { SheetName = this.PublicInfoSheetName });

            // The extend-fields string is added only when UUT info exists, so templates cannot
            // rely on that name always being present.
            if (uutInfo!= null)
            {
                returnList.Add(new NPOIValue("ExtendFieldsString", uutInfo.ExtendFieldsString) { SheetName = this.PublicInfoSheetName });
            }
            return returnList;
        }

        /// <summary>
        /// 获取证书导出缓存数据：DUT的其他信息 sheet页名称
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverDUTOtherInfo()
        {
            // Hook for subclasses. The base version contributes nothing to the cover sheet.
            List<NPOIValue> returnList = new List<NPOIValue>();
            return returnList;
        }

        /// <summary>
        /// 获取证书压力仪器全部使用状态需要的数据项-2SHEET
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverResultAllInfo()
        {
            // Result rows are exported only when the instance implements ITelveria and the product
            // company is Telveria; otherwise nothing is added.
            if ((this is ITelveria) && (ACalProductInfo.Company == CompanyName.Telveria))
            {
                // startRow is shared by GetCoverParamResult and GetCoverResultOtherInfo; it is
                // reset here so the as-left pass starts writing at row 3. It is reset again before
                // the as-found pass so that pass also starts at row 3.
                startRow = 2;
                List<NPOIValue> returnList = this.GetCoverResultInfo(true);
                returnList.AddRange(this.GetCoverResultOtherInfo(true));
                startRow = 2;
                // The second pass passes false, so the item and value entries move to the as-found
                // index pair 56/57 instead of 54/55.
                returnList.AddRange(this.GetCoverResultInfo(false));
                returnList.AddRange(this.GetCoverResultOtherInfo(false));                
                return returnList;
            }
            else
            {
                return new List<NPOIValue>();
            }
           
        }

        /// <summary>
        /// 获取封面结果信息
        /// isAsLeft 是否获取AsLeft 数据
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Hook that subclasses fill through GetCoverParamResult, which moves startRow forward
            // once per item. The base version writes no items.
            List<NPOIValue> returnList = new List<NPOIValue>();

            return returnList;
        }

        /// <summary>
        /// 获取封面结果其他信息
        /// isAsLeft 是否获取AsLeft 数据
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetCoverResultOtherInfo(bool isAsLeft)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();
            // Pads the value index with BlankContent from the current startRow up to endRow. If
            // four items were written (startRow 6), the loop writes positions 7 to 12, six blanks.
            // With no items, it writes 3 to 12.
            var column = isAsLeft ? asLeftValueColumn : asFoundValueColumn;
            for (int i = startRow; i < endRow; i++)
            {
                // The loop counter starts as a copy of startRow, while startRow itself is
                // pre-incremented. This leaves startRow at 12 after padding, or unchanged if items
                // already reached it.
                returnList.Add(new NPOIValue(this.CoverInfoSheetName, ++startRow, column, ExportDataBase.BlankContent));
            }

            return returnList;
        }

        /// <summary>
        /// The as-left request falls back to AsFoundData when no as-left data exists. An as-found
        /// request always returns AsFoundData, which may itself be null.
        /// </summary>
        protected virtual TestDataBase GetTestData(bool isAsLeft)
        {
            return isAsLeft && (CalRecord.AsLeftData != null) ? CalRecord.AsLeftData : CalRecord.AsFoundData;
        }

        /// <summary>
        /// The shared position counter for the cover-result helpers. It is pre-incremented before
        /// each write, so the first entry after a reset to 2 goes to 3.
        /// </summary>
        protected int startRow = 2;
        /// <summary>
        /// The exclusive limit of the padding loop counter. With startRow reset to 2, the last
        /// padded position is 12, giving room for ten entries.
        /// </summary>
        protected int endRow = 12;
        /// <summary>
        /// The as-left item labels and values sit at 54 and 55. The as-found pair at 56 and 57 is
        /// chosen by isAsLeft in both result helpers.
        /// </summary>
        protected int asLeftItemColumn = 54;
        protected int asLeftValueColumn = 55;
        protected int asFoundItemColumn = 56;
        protected int asFoundValueColumn = 57;

        /// <summary>
        /// A one-character, non-empty string used as the default value and as padding, so padded
        /// cells are never given an empty string.
        /// </summary>
        public const string BlankContent = "\u200b";

        /// <summary>
        /// The resource key for each member except Custom is "LANG_TEMPLATES_ITEM_" plus the member
        /// name. ZERO_ERROR, for example, looks up "LANG_TEMPLATES_ITEM_ZERO_ERROR", so renaming a
        /// member changes the key.
        /// </summary>
        protected enum CoverResultItem
        {
            /// <summary>
            /// 用户自定义
            /// </summary>
            Custom,
            /// <summary>
            /// 结果
            /// </summary>
            RESULT,
            /// <summary>
            /// 显示误差
            /// </summary>
            INDICATOR_ERROR,
            /// <summary>
            /// 重复性
            /// </summary>
            REPEATABILITY_ERROR,
            /// <summary>
            /// 回程误差
            /// </summary>
            HYSTERESIS_ERROR,
            /// <summary>
            /// 死区
            /// </summary>
            DEADBAND_ERROR,
            /// <summary>
            /// 最大设定点误差
            /// </summary>
            MAX_SETPOINT_ERROR,
            /// <summary>
            /// 最大开关差
            /// </summary>
            MAX_SWITCH_DIFFERENCE,
            /// <summary>
            /// 最大重复差
            /// </summary>
            MAX_DEADBAND_ERROR,
            /// <summary>
            /// 允差
            /// </summary>
            TOLERANCE,
            /// <summary>
            /// 设定点误差
            /// </summary>
            SETPOINT_ERROR,
            /// <summary>
            /// 死区误差
            /// </summary>
            DEAD_ZONE_ERROR,
            /// <summary>
            /// 零位
            /// </summary>
            ZERO_ERROR,
            /// <summary>
            /// 脉冲频率
            /// </summary>
            PULSE_FREQUENCY,
            /// <summary>
            /// 总值
            /// </summary>
            TOTAL,
            /// <summary>
            /// 热电偶分度系数
            /// </summary>
            K,
            /// <summary>
            /// 模拟误差
            /// </summary>
            ANALOG_ERROR,
            /// <summary>
            /// 模拟重复性
            /// </summary>
            ANALOG_REPEATABILITY_ERROR,
            /// <summary>
            /// 模拟回差
            /// </summary>
            ANALOG_HYSTERESIS_ERROR,
            /// <summary>
            /// 实测值误差
            /// </summary>
            READING_ERROR,
            /// <summary>
            /// 实验室偏差
            /// </summary>
            LAB_ERROR,
            /// <summary>
            /// 波动度误差
            /// </summary>
            FLUCTUATION_ERROR,
            /// <summary>
            /// 均匀度误差
            /// </summary>
            UNIFORMITY_ERROR,
            /// <summary>
            /// 轴向均匀度误差
            /// </summary>
            AXIAL_UNIFORMITY_ERROR,
            /// <summary>
            /// 径向均匀度误差
            /// </summary>
            RADIAL_UNIFORMITY_ERROR,
        }

        /// <summary>
        /// Adds one label entry and one value entry for a result item at the next startRow
        /// position. The value defaults to BlankContent, and Custom items use CustomName as the
        /// resource key.
        /// </summary>
        protected virtual List<NPOIValue> GetCoverParamResult(CoverResultItem item,string itemValue = ExportDataBase.BlankContent, bool isAsLeft = true,string CustomName=null)
        {
            List<NPOIValue> returnList = new List<NPOIValue>();
            // isAsLeft picks the 54/55 pair or the 56/57 pair for both the label and the value.
            var itemColumn = isAsLeft ? asLeftItemColumn : asFoundItemColumn;
            var valueColumn = isAsLeft ? asLeftValueColumn : asFoundValueColumn;
            // The pre-increment moves startRow before the label is written. After a reset to 2,
            // the first call therefore uses position 3.
            returnList.Add(new NPOIValue(this.CoverInfoSheetName, ++startRow, itemColumn, LanguageHelper.Instance.GetString(item == CoverResultItem.Custom ? CustomName : "LANG_TEMPLATES_ITEM_" + item.ToString())));
            // Reads startRow without incrementing, so the value shares the label's position. Each
            // call uses exactly one position.
            returnList.Add(new NPOIValue(this.CoverInfoSheetName, this.startRow, valueColumn, itemValue));                    
            return returnList;
        }

        #endregion

        #endregion
    }
}
