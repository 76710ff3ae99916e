/*
 * Turns a temperature calibration record into spreadsheet cell values and chooses which template
 * sheets a certificate export keeps. GetNPOIData is the entry point. It starts from the inherited
 * cell list, appends info-sheet cells through GetInfo and its section builders, then adds as-found
 * and as-left data blocks when those sets exist. Every builder returns a fresh List<NPOIValue> of
 * sheet, two indexes and value, which callers concatenate; many builders are virtual hooks for
 * subclasses. GetRemainingTemplateSheetNames picks one template key from the standard, export type
 * and data shape, and GetDeletingTemplateSheetNames derives the rest from it. Two helpers flatten
 * sensor and set-point values into ┊-separated strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData.Temperatures;

using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.Business.Helper;
using Cal2.DomainModel.Calibration.TestData;

using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;



namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Temperature layer over ExportDataBase. Every builder here reads the inherited CalRecord and
    /// Certificate, so both must be set before any builder runs. Target sheets come from inherited
    /// names such as InfoSheetName, Data1SheetName, Data2SheetName and CoverHideSheetName.
    /// </summary>
    public class TemperatureExportDataBase : ExportDataBase
    {
        #region const string

        /// <summary>
        /// Template sheet keys. The values are language-resource keys handed to
        /// ConvertLanguageResourceToSheetName, not literal sheet names. The SELVENO keys serve the
        /// JJG standard and the ADT keys serve every other standard, which is how AllSheetNames_JJG
        /// and AllSheetNames_ADT split them.
        /// </summary>
        private const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";//证书
        private const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";//通知单


        /// <summary>
        /// Four record layouts for a single data set; GetRemainingTemplateSheetNames picks among
        /// them with IsRoundTrip and IsMultigroupData.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";//单重
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS";//双活
        private const string SHEETNAME_SELVENO_RECORD_REPEATABILITY = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_REPEATABILITY";//多重
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT";  //多重双活

        /// <summary>
        /// These layouts are used instead when the record's TestDataType is AsFoundAndAsLeft; only
        /// IsRoundTrip chooses between the two.
        /// </summary>
        private const string SHEETNAME_SELVENO_RECORD_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL";//单重
        private const string SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL";//双活

         /// <summary>
         /// GetRemainingTemplateSheetNames never returns RECORD_40 or RECORD_STDSTYLE.
         /// CALCULATIONPROCESS is returned only for the calculation-process export type under JJG.
         /// </summary>
         private const string SHEETNAME_SELVENO_RECORD_40 = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_40";//原始记录40行
        private const string SHEETNAME_SELVENO_CALCULATIONPROCESS = "LANG_TEMPLATES_SHEETNAME_SELVENO_CALCULATIONPROCESS";//计算过程
        private const string SHEETNAME_SELVENO_RECORD_STDSTYLE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_STDSTYLE";//原始记录标准型
      

        /// <summary>
        /// The ADT branch of GetRemainingTemplateSheetNames returns only CERTIFICATE, HYSTERESIS
        /// and their AFAL forms. The REPEATABILITY and HYSTERESIS_REPEAT keys therefore appear only
        /// in the name lists.
        /// </summary>
        private const string SHEETNAME_ADT_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE";//单重
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS";//双活
        private const string SHEETNAME_ADT_CERTIFICATE_REPEATABILITY = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_REPEATABILITY";//多重
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT";//多重双活

        private const string SHEETNAME_ADT_CERTIFICATE_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL";//单重
        private const string SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL";//双活
        #endregion



        /// <summary>
        /// Tells the shared export code which data family this exporter handles.
        /// </summary>
        public override ExportDataType DataType
        {
            get
            {
                return ExportDataType.Temperature;
            }
        }


        #region [获得原始数据]
        /// <summary>获得原始数据</summary>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
          
            // Inherited cells come first, info cells follow, then the data blocks. Each data block
            // is added only when its data set is non-null. GetData2 checks AsFoundData itself, so
            // as-left data lands on the first data sheet when there is no as-found data.
            List<NPOIValue> list = base.GetNPOIData(certificate);
            list.AddRange(GetInfo());
           
            if (CalRecord.AsFoundData != null)
                list.AddRange(GetData1());

            if (CalRecord.AsLeftData != null)
                list.AddRange(GetData2());

            return list;
        }
        #endregion

        #region  [获认证标准信息]
        /// <summary>获认证标准信息</summary>
        protected List<NPOIValue> GetInfo()
        {
            // UUT cells are gathered before calibration cells; the JJG-only sections are appended
            // last.
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(GetInfo_UUTInfo());//被测仪器信息
            list.AddRange(GetInfo_CalibrationInfo());//校准信息

            // Conclusion info and result data are produced only under the JJG standard; other
            // standards get only UUT and calibration info.
            if (CalRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                list.AddRange(GetInfo_CalibrationResultInfo());//校准结论信息
                list.AddRange(GetInfo_CalibrationResultData());
            }
            return list;
        }
        #endregion

        #region [GetInfo_UUTInfo]
        /// <summary>
        /// 被测仪器信息
        /// </summary>
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            // Three independent sections: base UUT fields, temperature range fields and customer
            // fields. Each may come back empty without affecting the others.
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(GetInfo_UUTInfo_UUTBaseInfo());//  UUT基本信息
            list.AddRange(GetInfo_UUTInfo_UUTIndexInfo());//UUT索引信息
            list.AddRange(GetInfo_UUTInfo_CustomerInfo());//客户信息

            return list;
        }
        /// <summary>
        ///  UUT基本信息
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            /*原“仪器信息”表 被测仪器信息*/
            UUTBaseInfo uut = CalRecord.UUTInfo;
            // A task index string takes priority. The numeric SequenceNumber is used only when
            // that string is null or empty, and only when UUTInfo exists, since the fallback sits
            // inside the null check.
            string seqStr = CalRecord.IndexInTemperatureTask;//任务编号假如是量值溯源生成的，则显示PK_0001样式的量值溯源任务单号。
            if (uut != null)
            {
              if (string.IsNullOrEmpty(seqStr))
                seqStr = uut.SequenceNumber.ToString();
                list.Add(new NPOIValue(InfoSheetName, 1, 1, seqStr));//索引
                list.Add(new NPOIValue(InfoSheetName, 3, 1, uut.UUTType));//被测件类型
                // A missing category falls back to the localized default category text rather than
                // leaving the cell blank.
                list.Add(new NPOIValue(InfoSheetName, 4, 1, uut.Catagory == null
                    ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : uut.Catagory.Name));//器具类别
                list.Add(new NPOIValue(InfoSheetName, 5, 1, uut.UUTName));//被测件名称
                list.Add(new NPOIValue(InfoSheetName, 7, 1, uut.Model));//型号/规格
                list.Add(new NPOIValue(InfoSheetName, 9, 1, uut.FactoryNo));//出厂序列号
                list.Add(new NPOIValue(InfoSheetName, 11, 1, uut.SampleNo));//工作序列号
                list.Add(new NPOIValue(InfoSheetName, 13, 1, uut.ConsignationNo));//委托单编号
                list.Add(new NPOIValue(InfoSheetName, 15, 1, uut.Manufacturer));//制造厂名称
                list.Add(new NPOIValue(InfoSheetName, 17, 1, uut.ManufactureDate));//出厂日期
                list.Add(new NPOIValue(InfoSheetName, 19, 1, uut.WorkMeidum));//工作介质
                list.Add(new NPOIValue(InfoSheetName, 21, 1, uut.Uncertainty));//不确定度
                list.Add(new NPOIValue(InfoSheetName, 23, 1, uut.EUncertainty));//扩展不确定度
                list.Add(new NPOIValue(InfoSheetName, 25, 1, uut.Customer));//委托单位
                list.Add(new NPOIValue(InfoSheetName, 27, 1, uut.CustomerAddress));//委托单位地址
                list.Add(new NPOIValue(InfoSheetName, 29, 1, uut.InstallLocation));//安装地点
                list.Add(new NPOIValue(InfoSheetName, 31, 1, uut.ReserveNoOne));//保留编号1
                list.Add(new NPOIValue(InfoSheetName, 33, 1, uut.ReserveNoTwo));//保留编号2
                list.Add(new NPOIValue(InfoSheetName, 34, 1, uut.Remark));//备注
                list.Add(new NPOIValue(InfoSheetName, 35, 1, uut.InstallMode));//安装方式
                list.Add(new NPOIValue(InfoSheetName, 37, 1, uut.ConnectionType));//连接方式
                list.Add(new NPOIValue(InfoSheetName, 39, 1, uut.OtherInformation));//其他信息
                list.Add(new NPOIValue(InfoSheetName, 41, 1, uut.DUTNo));//被测件编号
            }

            return list;
        }


        /// <summary>
        /// UUT索引信息
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // The as-cast leaves this section empty for UUT info that is not a TemperatureUUTInfo.
            TemperatureUUTInfo uut = CalRecord.UUTInfo as TemperatureUUTInfo;
            if (uut != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 3, uut.ServiceCondition));//工作条件
                list.Add(new NPOIValue(InfoSheetName, 5, 3, uut.MeasureRange));//量程
                // With a null MeasureRange, the null-conditional passes null values for the bounds
                // and unit; the cells are still added.
                list.Add(new NPOIValue(InfoSheetName, 7, 3, uut.MeasureRange?.Lower.Value.ToString()));//起始
                list.Add(new NPOIValue(InfoSheetName, 9, 3, uut.MeasureRange?.Upper.Value.ToString()));//结束
                list.Add(new NPOIValue(InfoSheetName, 11, 3, uut.MeasureRange?.Unit));//单位
            }
            return list;
        }

        /// <summary>
        /// 客户信息
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            UUTBaseInfo uut = CalRecord.UUTInfo;
            // Customer cells are written only when a customer object is attached; otherwise the
            // section is empty.
            Customer customer = uut.CustomerObject;
            if (customer != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 5, customer.Name));
                list.Add(new NPOIValue(InfoSheetName, 5, 5, customer.Address));
                list.Add(new NPOIValue(InfoSheetName, 7, 5, customer.Contacts));
                list.Add(new NPOIValue(InfoSheetName, 9, 5, customer.Telephone));
                list.Add(new NPOIValue(InfoSheetName, 11, 5, customer.Website));
                list.Add(new NPOIValue(InfoSheetName, 13, 5, customer.Fax));
                list.Add(new NPOIValue(InfoSheetName, 15, 5, customer.Email));
                list.Add(new NPOIValue(InfoSheetName, 17, 5, customer.ZipCode));
                list.Add(new NPOIValue(InfoSheetName, 19, 5, customer.Remark));
            }
            return list;
        }
        #endregion

        #region [GetInfo_CalibrationInfo]
        /// <summary>
        /// 校准信息
        /// </summary>
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            // Sections are appended in this order and write to separate cell groups, mostly told
            // apart by the second index. Base info and the conclusion use 13, lab info uses 17,
            // norms and measurement standards start at 19, and devices start at 26.
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo());//检校基本信息
            list.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion());
            list.AddRange(GetInfo_CalibrationInfo_ConfigInfo());//配置信息
            list.AddRange(GetInfo_CalibrationInfo_CalibrationLabInfo());//校准实验室信息
            list.AddRange(GetInfo_CalibrationInfo_NormInfo());//行业规范
            list.AddRange(GetInfo_CalibrationInfo_CalibrationDeviceList());
            list.AddRange(GetInfo_MeasurementStandardInfo());
            return list;
        }



        /// <summary>
        /// 检校基本信息
        /// </summary>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            /*原“校准信息”表 检校基本信息*/
            List<NPOIValue> list = new List<NPOIValue>();

            // The whole base-info section is skipped when CalibrationInfo is null.
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            if (calibrationInfo != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 13, calibrationInfo.RecordNo));//单据号
                // Certificate number and build date come from Certificate, not CalibrationInfo, so
                // Certificate must be set even though only CalibrationInfo is null-checked.
                list.Add(new NPOIValue(InfoSheetName, 5, 13, Certificate.CertNo));//证书编号
                list.Add(new NPOIValue(InfoSheetName, 6, 13, Certificate.BuildDate));//出证日期

                list.Add(new NPOIValue(InfoSheetName, 7, 13, calibrationInfo.ReceivedDate));//接收日期
                list.Add(new NPOIValue(InfoSheetName, 9, 13, calibrationInfo.CalibrationDate));//校准日期
                list.Add(new NPOIValue(InfoSheetName, 11, 13, calibrationInfo.VerificationDate));//审查日期

                list.Add(new NPOIValue(InfoSheetName, 13, 13, calibrationInfo.ApproveDate));//批准日期

                list.Add(new NPOIValue(InfoSheetName, 15, 13, calibrationInfo.CalIntervalValue));//校准间隔
                list.Add(new NPOIValue(InfoSheetName, 17, 13, calibrationInfo.CalIntervalDateTypeObject));//校准间隔（单位）
                list.Add(new NPOIValue(InfoSheetName, 19, 13, calibrationInfo.WordsOfCertificate));//证书附言
                list.Add(new NPOIValue(InfoSheetName, 21, 13, calibrationInfo.DueDate));//有效期至
                //环境温湿度
                if (!calibrationInfo.IsEnvironmentRange)
                {
                    // Each environment quantity is written twice: a display string with its unit
                    // appended, and the bare value in a neighbouring cell. For example, a
                    // temperature of 20 with unit text °C gives "20°C" in one cell and 20 in the
                    // other.
                    list.Add(new NPOIValue(InfoSheetName, 23, 13, calibrationInfo.Temperature + calibrationInfo.TemperatureUnit));//工作地点温度 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 25, 13, calibrationInfo.Temperature));//工作地点实测温度 COS 代码专用
                    list.Add(new NPOIValue(InfoSheetName, 29, 13, calibrationInfo.Humidity + "%RH"));//工作地点湿度 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 31, 13, calibrationInfo.Humidity));//工作地点实测湿度 COS 代码专用
                    list.Add(new NPOIValue(InfoSheetName, 35, 13, calibrationInfo.Atmosphere + calibrationInfo.AtmosphereUnit));//工作地点大气压 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 37, 13, calibrationInfo.Atmosphere));//工作地点实测大气压 COS 代码专用
                }
                else
                {
                    // Range mode writes the range objects instead. ?.ToString() turns a null range
                    // into an empty string, so the display cell then holds only the unit.
                    list.Add(new NPOIValue(InfoSheetName, 23, 13, calibrationInfo.EnvitonmentTemperatureRange?.ToString() + calibrationInfo.TemperatureUnit));//工作地点温度 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 25, 13, calibrationInfo.EnvitonmentTemperatureRange));//工作地点实测温度 COS 代码专用
                    list.Add(new NPOIValue(InfoSheetName, 29, 13, calibrationInfo.EnvitonmentHumidityRange?.ToString() + "%RH"));//工作地点湿度 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 31, 13, calibrationInfo.EnvitonmentHumidityRange));//工作地点实测湿度 COS 代码专用
                    list.Add(new NPOIValue(InfoSheetName, 35, 13, calibrationInfo.EnvitonmentAtmosphereRange?.ToString() + calibrationInfo.AtmosphereUnit));//工作地点大气压 自动化代码专用
                    list.Add(new NPOIValue(InfoSheetName, 37, 13, calibrationInfo.EnvitonmentAtmosphereRange));//工作地点实测大气压 COS 代码专用
                }
                // Unit cells are written in both modes; the humidity unit is always the literal
                // "%RH".
                list.Add(new NPOIValue(InfoSheetName, 27, 13, calibrationInfo.TemperatureUnit));//温度单位                
                list.Add(new NPOIValue(InfoSheetName, 33, 13, "%RH"));//湿度单位
                list.Add(new NPOIValue(InfoSheetName, 39, 13, calibrationInfo.AtmosphereUnit));//大气压单位

                // The result text comes from the calibration item setting for the certificate
                // result. The description in the next cell has its own fallback in
                // GetConclusionDescription.
                list.Add(new NPOIValue(InfoSheetName, 41, 13, GetCalItemSettingTxt(Certificate.CertResult,"Conclusion")));//检验结果
                list.Add(new NPOIValue(InfoSheetName, 42, 13, GetConclusionDescription()));

               


                list.Add(new NPOIValue(InfoSheetName, 43, 13, calibrationInfo.Verifier));//核验员
                list.Add(new NPOIValue(InfoSheetName, 45, 13, calibrationInfo.Auditor));//审核员
                list.Add(new NPOIValue(InfoSheetName, 47, 13, calibrationInfo.Approver));//批准人
                list.Add(new NPOIValue(InfoSheetName, 49, 13, calibrationInfo.Remark));//备注
                list.Add(new NPOIValue(InfoSheetName, 51, 13, calibrationInfo.InstallDate));//安装日期
                list.Add(new NPOIValue(InfoSheetName, 53, 13, calibrationInfo.InstallPerson));//安装人员
                list.Add(new NPOIValue(InfoSheetName, 55, 13, Certificate.CertRemark));//证书备注
                // Certificate.BusinessType is dereferenced here, so it must be set on the
                // certificate.
                list.Add(new NPOIValue(InfoSheetName, 57, 13, Certificate.BusinessType.TypeName));//业务类型
                // The calibration date is split into separate year, month and day cells for
                // templates that print them apart.
                list.Add(new NPOIValue(InfoSheetName, 61, 13, calibrationInfo.CalibrationDate.Year));//证年
                list.Add(new NPOIValue(InfoSheetName, 62, 13, calibrationInfo.CalibrationDate.Month));//月
                list.Add(new NPOIValue(InfoSheetName, 63, 13, calibrationInfo.CalibrationDate.Day));//日
                // The due date goes through its string form and back through DateTime.TryParse. If
                // parsing fails, date keeps default(DateTime), so the cells read year 1, month 1,
                // day 1.
                if (calibrationInfo.DueDate != null )
                {
                    DateTime date;
                    string time = calibrationInfo.DueDate.ToString();
                    DateTime.TryParse(time, out date);
                    list.Add(new NPOIValue(InfoSheetName, 65, 13, date.Year));//证年
                    list.Add(new NPOIValue(InfoSheetName, 66, 13, date.Month));//月
                    list.Add(new NPOIValue(InfoSheetName, 67, 13, date.Day));//日
                }
                list.Add(new NPOIValue(InfoSheetName, 69, 13, calibrationInfo.CalFee));//费用
                list.Add(new NPOIValue(InfoSheetName, 71, 13, calibrationInfo.RestrictedCondition));//限制条件
                list.Add(new NPOIValue(InfoSheetName, 73, 13, calibrationInfo.TestSolutionName));//检测方案名称
                list.Add(new NPOIValue(InfoSheetName, 75, 13, calibrationInfo.TestSolutionCode));//检测方案编号

                // Decimal-digit settings. The third uses an as-cast to TemperatureTestData, so
                // TestData is expected to be of that type here.
                if (CalRecord.TestData != null)
                {
                    list.Add(new NPOIValue(InfoSheetName, 77, 13, CalRecord.TestData.UUTDecimalDigits));
                    list.Add(new NPOIValue(InfoSheetName, 78, 13, CalRecord.TestData.ReferenceDecimalDigits));
                    list.Add(new NPOIValue(InfoSheetName, 79, 13, (CalRecord.TestData as TemperatureTestData).UUTDecimalDigits_T));
                    //数据小数点
                }
                
                
            }

            return list;
        }

        /// <summary>
        /// Uses the configured description for the certificate result when it is non-empty.
        /// Otherwise, Pass and UnPass build the localized qualified or unqualified word followed by
        /// the literal marker #RID14#, so Pass gives "&lt;qualified text&gt;#RID14#". Any other
        /// result returns the empty or null setting text unchanged.
        /// </summary>
        protected virtual string GetConclusionDescription()
        {
            string desc = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(desc))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string str1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string str2 = "#RID14#";
                    desc = string.Format("{0}{1}", str1, str2);
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string str1 = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string str2 = "#RID14#";
                    desc = string.Format("{0}{1}", str1, str2);
                }
                else
                {
                }
            }

            return desc;
        }



        /// <summary>
        /// Writes the info-sheet conclusion to (59, 13) in every case. It is empty when there is no
        /// TestData, the GRANT format filled with the UUT accuracy on Pass, and the NOT_GRANT
        /// format for any other result. The cover-sheet override further down uses BindingAccuracy
        /// and the business type instead.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            string conclusion = string.Empty;
            if (CalRecord.TestData != null)
            {
                if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                {
                    conclusion = string.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GRANT"),
                        (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy);
                }
                else
                {
                    conclusion = string.Format(
                        LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_NOT_GRANT"),
                        (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy);
                }
            }
            list.Add(new NPOIValue(InfoSheetName, 59, 13, conclusion));
            return list;
        }

        /// <summary>
        /// Empty hook; subclasses add configuration cells by overriding it.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }


        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            // Lab cells appear only when lab info is present on the calibration info.
            CalibrationLabInfo lab = calibrationInfo.LabInfo;
            if (lab != null)
            {
                list.Add(new NPOIValue(InfoSheetName, 3, 17, lab.Name));
                list.Add(new NPOIValue(InfoSheetName, 5, 17, lab.Address));
                list.Add(new NPOIValue(InfoSheetName, 7, 17, lab.Contacts));
                list.Add(new NPOIValue(InfoSheetName, 9, 17, lab.Telephone));
                list.Add(new NPOIValue(InfoSheetName, 11, 17, lab.ZipCode));
                list.Add(new NPOIValue(InfoSheetName, 13, 17, lab.Fax));
                list.Add(new NPOIValue(InfoSheetName, 15, 17, lab.Website));
                list.Add(new NPOIValue(InfoSheetName, 17, 17, lab.Email));
                list.Add(new NPOIValue(InfoSheetName, 19, 17, lab.CalPlace));
                list.Add(new NPOIValue(InfoSheetName, 21, 17, lab.GrantCertNo));
                list.Add(new NPOIValue(InfoSheetName, 23, 17, lab.ISOCertNo));
                list.Add(new NPOIValue(InfoSheetName, 25, 17, lab.LabCertNo));
                list.Add(new NPOIValue(InfoSheetName, 27, 17, lab.Remark));
            }

            return list;
        }

        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            // Each norm gets its own second index, 19 + i, with its fields on fixed first indexes;
            // the third norm (i = 2) goes to 21. A null or empty list adds nothing.
            ObservableCollection<SerializableIndustryNorm> normList = calibrationInfo.IndustryNormList;
            if (normList != null && normList.Count > 0)
            {
                for (int i = 0; i < normList.Count; i++)
                {
                    list.Add(new NPOIValue(InfoSheetName, 3, 19 + i, normList[i].Name));
                    list.Add(new NPOIValue(InfoSheetName, 5, 19 + i, normList[i].Code));
                    list.Add(new NPOIValue(InfoSheetName, 7, 19 + i, normList[i].ReleaseDate));
                    list.Add(new NPOIValue(InfoSheetName, 9, 19 + i, normList[i].ImplementationDate));
                    list.Add(new NPOIValue(InfoSheetName, 11, 19 + i, normList[i].Issuer));
                    list.Add(new NPOIValue(InfoSheetName, 13, 19 + i, normList[i].Description));
                }
            }
            return list;
        }

        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // One group of cells per device, with second index 26 + i; the first device uses 26
            // and the fourth uses 29.
            var devices = CalRecord.TemperatureCalibrationDeviceList;
            if (devices != null && devices.Count > 0)
            {
                for (int i = 0; i < devices.Count; i++)
                {
                    list.Add(new NPOIValue(InfoSheetName, 3, 26 + i, devices[i].DeviceName));
                    list.Add(new NPOIValue(InfoSheetName, 5, 26 + i, devices[i].DeviceNo));
                    list.Add(new NPOIValue(InfoSheetName, 7, 26 + i, devices[i].Manufacturer));
                    list.Add(new NPOIValue(InfoSheetName, 9, 26 + i, devices[i].Model));
                    list.Add(new NPOIValue(InfoSheetName, 11, 26 + i, devices[i].CertNo));
                    list.Add(new NPOIValue(InfoSheetName, 13, 26 + i, devices[i].DueDate));
                    list.Add(new NPOIValue(InfoSheetName, 15, 26 + i, devices[i].ManufactureDate));
                    // The uncertainty cell (17) takes the first non-empty of Uncertainty,
                    // TempGrade and TempSensorUncertainty, then a multimeter indicator's
                    // AccuracyInfo. If none applies, no cell is added for that device. TrimEnd
                    // strips any trailing characters of Environment.NewLine, so a final line break
                    // in the indicator text does not reach the cell.
                    if (!string.IsNullOrEmpty(devices[i].Uncertainty))
                        list.Add(new NPOIValue(InfoSheetName, 17, 26 + i, devices[i].Uncertainty));
                    else if (!string.IsNullOrEmpty(devices[i].TempGrade))
                        list.Add(new NPOIValue(InfoSheetName, 17, 26 + i, devices[i].TempGrade));
                    else if (!string.IsNullOrEmpty(devices[i].TempSensorUncertainty))
                        list.Add(new NPOIValue(InfoSheetName, 17, 26 + i, devices[i].TempSensorUncertainty));
                    else if (devices[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        list.Add(new NPOIValue(InfoSheetName, 17, 26 + i, (devices[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo)
                                                            .AccuracyInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    // From here on, every device writes these cells whether or not their values
                    // are set.
                    list.Add(new NPOIValue(InfoSheetName, 19, 26 + i, devices[i].ExtendUncertainty));
                    list.Add(new NPOIValue(InfoSheetName, 21, 26 + i, devices[i].LabDeviceNo));
                    list.Add(new NPOIValue(InfoSheetName, 23, 26 + i, devices[i].CalDate));
                    list.Add(new NPOIValue(InfoSheetName, 25, 26 + i, devices[i].Remark));
                    // The range cell (27) prefers a multimeter's MeasureRangeInfo, trimmed the
                    // same way, and otherwise uses TempRange.
                    if (devices[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() is IMultimeterMeasureTechinicalIndicatorInfo)
                        list.Add(new NPOIValue(InfoSheetName, 27, 26 + i, (devices[i].TechnicalIndicatorManager.GetElectricTechnicalIndicator() as IMultimeterMeasureTechinicalIndicatorInfo)
                            .MeasureRangeInfo?.TrimEnd(Environment.NewLine.ToCharArray())));
                    else
                        list.Add(new NPOIValue(InfoSheetName, 27, 26 + i, devices[i].TempRange));
                    list.Add(new NPOIValue(InfoSheetName, 29, 26 + i, devices[i].TempGrade));
                    list.Add(new NPOIValue(InfoSheetName, 31, 26 + i, devices[i].TempSensorUncertainty));
                    list.Add(new NPOIValue(InfoSheetName, 33, 26 + i, devices[i].Multimeter_Measurement));
                    list.Add(new NPOIValue(InfoSheetName, 35, 26 + i, devices[i].Multimeter_Source));
                    list.Add(new NPOIValue(InfoSheetName, 37, 26 + i, devices[i].Multimeter_Other));
                    list.Add(new NPOIValue(InfoSheetName, 39, 26 + i, devices[i].PressureController_Range));
                    list.Add(new NPOIValue(InfoSheetName, 41, 26 + i, devices[i].PressureController_ControlVolatility));
                    list.Add(new NPOIValue(InfoSheetName, 43, 26 + i, devices[i].PressureController_Other));
                    list.Add(new NPOIValue(InfoSheetName, 45, 26 + i, devices[i].TraceabilityInstitution));
                    list.Add(new NPOIValue(InfoSheetName, 47, 26 + i, devices[i].TraceabilityStandard));
                    list.Add(new NPOIValue(InfoSheetName, 49, 26 + i, devices[i].STDTraceabilityStandard));
                    list.Add(new NPOIValue(InfoSheetName, 51, 26 + i, devices[i].STDTraceabilityInstitution));
                    list.Add(new NPOIValue(InfoSheetName, 53, 26 + i, devices[i].SocialPubSTDCertNo));
                    // The same temperature-sensor indicator is cast twice. Each matching cast adds
                    // a sensor-parameter value under header cell (55, 25).
                    SPRTTechnicalIndicator t = devices[i].TechnicalIndicatorManager?.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator;
                    RTDTechnicalIndicator r = devices[i].TechnicalIndicatorManager?.GetTemperatureSensorTechnicalIndicator() as RTDTechnicalIndicator;
                    if (t != null)
                    {
                       
                        // The header sits at second index 25, one before the first device, and is
                        // rewritten for every device with a matching sensor.
                        list.Add(new NPOIValue(InfoSheetName, 55, 25, "SPRT:\r\n" + "W100┊W660_323┊a┊b┊c┊d┊a4(a5)┊b4(b5)" + "\r\n" + "CVD:\r\n" + "R0┊a┊b┊c"));
                        // Values follow the header order, joined with ┊; a null field contributes
                        // an empty segment.
                        list.Add(new NPOIValue(InfoSheetName, 55, 26 + i, t.W100 + "┊" + t.W660_323 + "┊" + t.a + "┊" + t.b + "┊" + t.c + "┊" + t.d + "┊" + t.a4 + "┊" + t.b4));
                       
                    }
                    if (r != null)
                    {
                       
                       
                        list.Add(new NPOIValue(InfoSheetName, 55, 25, "SPRT:\r\n" + "W100┊.W660_323┊a┊b┊c┊d┊a4(a5)┊b4(b5)" + "\r\n" + "CVD:\r\n" + "R0┊a┊b┊c"));
                        list.Add(new NPOIValue(InfoSheetName, 55, 26 + i, r.R0+ "┊" + r.a + "┊" + r.b + "┊" + r.c));

                    }
                    // Only the first technical indicator is checked. When it is a
                    // TTechnicalIndicatorBase, a localized resolution header goes to (57, 25) and
                    // the resolution step goes to the device's index; TDecimalDigits 3 gives
                    // "0.001".
                    var tTechnicalIndicator = (devices[i].TechnicalIndicatorManager.TechnicalIndicators.FirstOrDefault() as TTechnicalIndicatorBase);
                    if (tTechnicalIndicator != null)
                    {
                        list.Add(new NPOIValue(InfoSheetName, 57, 25, LanguageHelper.Instance.GetString("LANG_UUT_RESOLUTION")));
                        list.Add(new NPOIValue(InfoSheetName, 57, 26 + i, ReturnDecimalDigitsFormat(tTechnicalIndicator.TDecimalDigits)));
                    }
                }
            }

            return list;
        }
        #endregion

        #region [GetInfo_CalibrationResultInfo]
        /// <summary>
        /// 校准结论信息
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // Reads the inherited TestData property rather than CalRecord.TestData; nothing is
            // written when it is null.
            TestDataBase result = TestData;
            if (result != null)
            {
                // Business type name at (3, 39) and failure description at (3, 41).
                list.Add(new NPOIValue(InfoSheetName, 3, 39, Certificate.BusinessType.TypeName));
                list.Add(new NPOIValue(InfoSheetName, 3, 41, result.NoPassContent));//不合格描述
            }
            return list;
        }

        /// <summary>
        /// 校准结论数据
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Empty hook for subclasses to add conclusion data cells; GetInfo reaches it only
            // under JJG.
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }
        #endregion

        #region [GetInfo_MeasurementStandardInfo]
        protected virtual List<NPOIValue> GetInfo_MeasurementStandardInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            ObservableCollection<MeasurementStandardInfo> msList = calibrationInfo.MeasurementStandarList;
            if (msList != null && msList.Count > 0)
            {
                // Each standard gets second index 19 + i, with its fields at fixed offsets from
                // first index 28. Some offsets are skipped, and those cells stay untouched. For i
                // = 1, Name goes to (28, 20), CertNo to (31, 20) and Remark to (59, 20).
                int StarRow = 28, StarCol = 19;
                for (int i = 0; i < msList.Count; i++)
                {
                    list.Add(new NPOIValue(InfoSheetName, StarRow, StarCol + i, msList[i].Name));                   
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 1, StarCol + i, msList[i].EnName));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 3, StarCol + i, msList[i].CertNo));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 4, StarCol + i, msList[i].CertNoP));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 6, StarCol + i, msList[i].SN));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 8, StarCol + i, msList[i].State));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 10, StarCol + i, msList[i].Range));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 12, StarCol + i, msList[i].Accuracy));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 14, StarCol + i, msList[i].AssessUnit));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 15, StarCol + i, msList[i].BeAssessUnit));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 17, StarCol + i, msList[i].ApprovalAuthority));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 19, StarCol + i, msList[i].ProfessionalField));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 21, StarCol + i, msList[i].PersonInCharge));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 23, StarCol + i, msList[i].MaintainDepartment));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 25, StarCol + i, msList[i].DueDate));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 26, StarCol + i, msList[i].DueDateP));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 28, StarCol + i, msList[i].IssueDate));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 29, StarCol + i, msList[i].IssueDateP));
                    list.Add(new NPOIValue(InfoSheetName, StarRow + 31, StarCol + i, msList[i].Remark));
                }
            }
            return list;
        }
        #endregion

        #region  [前置数据 原始数据0、]
        /// <summary>
        /// Fills the first data sheet from AsFoundData; GetNPOIData calls this only when
        /// AsFoundData is non-null.
        /// </summary>
        protected List<NPOIValue> GetData1()
        {
            /*"原始数据1"表*/
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(GetData1_TestItemInfo());
            list.AddRange(GetData1_TestDataInfo());
            return list;
        }
        /// <summary>
        ///  测试项信息
        /// </summary>
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            return GetData_TestItemInfo(CalRecord.AsFoundData, Data1SheetName);
        }
        /// <summary>
        ///  测试数据信息
        /// </summary>
        protected List<NPOIValue> GetData1_TestDataInfo()
        {

            return GetData_TestDataInfo(CalRecord.AsFoundData, Data1SheetName);
        }
        #endregion

        #region [前置数据 原始数据1、]
        /// <summary>
        /// 获得前置数据
        /// </summary>
        protected List<NPOIValue> GetData2()
        {
            /*"原始数据2"表*/
            List<NPOIValue> list = new List<NPOIValue>();
            // GetNPOIData calls this only when AsLeftData is non-null; the sheet choice is made by
            // the two methods below.
            list.AddRange(GetData2_TestItemInfo());
            list.AddRange(GetData2_TestDataInfo());
            return list;
        }
        /// <summary>
        /// 测试项信息
        /// </summary>
        protected List<NPOIValue> GetData2_TestItemInfo()
        {
            // Without as-found data, the as-left block moves to the first data sheet, so the first
            // sheet is filled before the second. With both sets present, each gets its own sheet.
            if (CalRecord.AsFoundData == null)
            {
                return GetData_TestItemInfo(CalRecord.AsLeftData, Data1SheetName);
            }
            else
            {
                return GetData_TestItemInfo(CalRecord.AsLeftData, Data2SheetName);
            }
        }
        /// <summary>
        /// 测试数据信息
        /// </summary>
        protected List<NPOIValue> GetData2_TestDataInfo()
        {
            // Same sheet choice as GetData2_TestItemInfo. The two must stay in step, or item cells
            // and data cells of the as-left set would land on different sheets.
            if (CalRecord.AsFoundData == null)
            {
                return GetData_TestDataInfo(CalRecord.AsLeftData, Data1SheetName);
            }
            else
            {
                return GetData_TestDataInfo(CalRecord.AsLeftData, Data2SheetName);
            }
        }
        #endregion

        #region - GetData_TestItemInfo     -
        /// <summary>
        /// 测试项信息 testDataBase as found；sheetname1-data1sheet
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestItemInfo(
            TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // The base layout writes only the failure description, to (2, 8). testDataBase is
            // dereferenced, and the callers in this class reach it only after a null check on the
            // data set.
            list.Add(new NPOIValue(sheetName, 2, 8, testDataBase.NoPassContent));
            return list;
        }
        #endregion

        #region - GetData_TestDataInfo     -
        /// <summary>
        /// 测试数据信息
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestDataInfo(
            TestDataBase testDataBase, string sheetName)
        {
            // Empty hook; subclasses write measurement rows for the given data set and sheet.
            List<NPOIValue> list = new List<NPOIValue>();

            return list;
        }
        #endregion

        #region [GetCoverInfo_UUTInfo_UUTIndexInfo]
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Inherited cover cells come first; range and accuracy cells for the hidden cover
            // sheet are appended.
            List<NPOIValue> list = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            TemperatureUUTInfo uut = CalRecord.UUTInfo as TemperatureUUTInfo;
            if (uut != null)
            {
                // Range cells need MeasureRange and accuracy cells need Accuracy; either group is
                // skipped on its own.
                if (uut.MeasureRange != null)
                {
                    list.Add(new NPOIValue(CoverHideSheetName, 5, 3, uut.MeasureRange));
                    list.Add(new NPOIValue(CoverHideSheetName, 7, 3, uut.MeasureRange.Lower));
                    list.Add(new NPOIValue(CoverHideSheetName, 9, 3, uut.MeasureRange.Upper));
                    list.Add(new NPOIValue(CoverHideSheetName, 11, 3, uut.MeasureRange.Unit));
                }
                if (uut.Accuracy != null)
                {
                    // Cell (13, 3) depends on the accuracy type: Level for ACalLevel, Value for
                    // FixedValue or FullSpan, the upper bound of the first custom tolerance's
                    // range for Custom, BindingAccuracy for RegularLevel, and an empty string
                    // otherwise. ACalLevel with a null Level also ends at the empty string, since
                    // no later test matches it.
                    if (uut.Accuracy.Type == TemperatureAccuracyType.ACalLevel && uut.Accuracy.Level != null)
                        list.Add(new NPOIValue(CoverHideSheetName, 13, 3, uut.Accuracy.Level));
                    else if (uut.Accuracy.Type == TemperatureAccuracyType.FixedValue || uut.Accuracy.Type == TemperatureAccuracyType.FullSpan)
                        list.Add(new NPOIValue(CoverHideSheetName, 13, 3, uut.Accuracy.Value));
                    else if (uut.Accuracy.Type == TemperatureAccuracyType.Custom && uut.Accuracy.CustomTolerance.Tolerances.FirstOrDefault() != null)
                        list.Add(new NPOIValue(CoverHideSheetName, 13, 3, uut.Accuracy.CustomTolerance.Tolerances[0].Range.Upper.Value));
                    else if (uut.Accuracy.Type == TemperatureAccuracyType.RegularLevel)
                        list.Add(new NPOIValue(CoverHideSheetName, 13, 3, uut.Accuracy.BindingAccuracy));
                    else
                        list.Add(new NPOIValue(CoverHideSheetName, 13, 3, ""));
                    // BindingAccuracy and the type name are written for every accuracy type, next
                    // to the type-specific cell.
                    list.Add(new NPOIValue(CoverHideSheetName, 15, 3, uut.Accuracy.BindingAccuracy));
                    list.Add(new NPOIValue(CoverHideSheetName, 17, 3, uut.Accuracy.Type.TypeName));
                }
            }
            return list;
        }
        #endregion

        #region [GetCoverResultInfo]
        /// <summary>
        /// After the inherited cover results, adds a RESULT item for the side chosen by isAsLeft,
        /// but only when that side's data is TemperatureTestData. The text is the conclusion
        /// setting for its TestResult.
        /// </summary>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {

            List<NPOIValue> list = base.GetCoverResultInfo(isAsLeft);

            TemperatureTestData data = GetTestData(isAsLeft) as TemperatureTestData;
            if (data != null)
                list.AddRange(GetCoverParamResult(CoverResultItem.RESULT, GetCalItemSettingTxt(data.TestResult, "Conclusion"), isAsLeft));
            
            return list;
        }
        #endregion

        #region [GetInfo_CalibrationInfo_CalibrationBaseInfo/GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion]
        /// <summary>
        /// Cover conclusion at (59, 13), written whenever CalibrationInfo exists. The Calibration
        /// business type always gets the fixed calibration-conclusion text. Otherwise, with test
        /// data and an accuracy, Pass fills GRANT and anything else fills NOT_GRANT with
        /// BindingAccuracy. With test data but no accuracy, plain qualified or unqualified text is
        /// used; without test data, the cell is empty.
        /// </summary>
        protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo calibrationInfo = CalRecord.CalibrationInfo;
            if (calibrationInfo != null)
            {
                string conclusion = string.Empty;
                if (calibrationInfo.BusinessType == BusinessType.Calibration)
                {
                    conclusion = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_CALIBRATIONCONCLUSION");
                }
                else
                {

                    if (CalRecord.TestData != null && (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy != null)
                    {
                        if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                        {
                            conclusion = string.Format(
                                LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GRANT"),
                                (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy.BindingAccuracy);
                           
                        }
                        else
                        {
                            conclusion = string.Format(
                                    LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_NOT_GRANT"),
                                    (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy.BindingAccuracy);
                            
                        }
                    }
                    else if (CalRecord.TestData != null && (!(CalRecord.UUTInfo is TemperatureUUTInfo) ||
                        (CalRecord.UUTInfo as TemperatureUUTInfo).Accuracy == null))
                    {
                        if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                        {
                            conclusion = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_QUALIFIED");
                        }
                        else
                        {
                            conclusion = LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_UNQUALIFIED");
                        }
                    }
                }
                list.Add(new NPOIValue(CoverHideSheetName, 59, 13, conclusion));
            }
            return list;
        }
        #endregion

        #region 模板Sheet
    /// <summary>所有模板Sheet名称</summary>
    public override List<string> AllSheetNames
    {
        get
        {
            // All 17 keys. AllSheetNames_JJG holds the 11 SELVENO keys and AllSheetNames_ADT the 6
            // ADT keys, so together they cover this list. A new list is built on every read.
            List<string> names = new List<string>()
            {   
                SHEETNAME_SELVENO_CERTIFICATE, SHEETNAME_SELVENO_NOTICE, SHEETNAME_SELVENO_RECORD, SHEETNAME_SELVENO_RECORD_HYSTERESIS,
                    SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL,SHEETNAME_SELVENO_RECORD_AFAL,
                 SHEETNAME_SELVENO_RECORD_REPEATABILITY, SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT,
                SHEETNAME_ADT_CERTIFICATE,SHEETNAME_ADT_CERTIFICATE_REPEATABILITY,
                SHEETNAME_ADT_CERTIFICATE_HYSTERESIS, SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT,SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL,
                SHEETNAME_ADT_CERTIFICATE_AFAL,SHEETNAME_SELVENO_RECORD_40,SHEETNAME_SELVENO_CALCULATIONPROCESS,SHEETNAME_SELVENO_RECORD_STDSTYLE
            };
            return names;
        }
    }

    public List<string> AllSheetNames_JJG
    {
        get
        {
            // JJG key set. GetDeletingTemplateSheetNames uses it to leave JJG keys out of the
            // deletion list for non-JJG standards.
            List<string> names = new List<string>()
            {
                SHEETNAME_SELVENO_CERTIFICATE, SHEETNAME_SELVENO_NOTICE, SHEETNAME_SELVENO_RECORD, SHEETNAME_SELVENO_RECORD_HYSTERESIS,
                    SHEETNAME_SELVENO_RECORD_AFAL, SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL,
                 SHEETNAME_SELVENO_RECORD_REPEATABILITY, SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT,
                 SHEETNAME_SELVENO_RECORD_40,SHEETNAME_SELVENO_CALCULATIONPROCESS,SHEETNAME_SELVENO_RECORD_STDSTYLE
            };
            return names;
        }
    }


    public List<string> AllSheetNames_ADT
    {
        get
        {
            // ADT key set, left out of the deletion list when the standard is JJG.
            List<string> names = new List<string>()
            {
                SHEETNAME_ADT_CERTIFICATE,SHEETNAME_ADT_CERTIFICATE_HYSTERESIS,SHEETNAME_ADT_CERTIFICATE_REPEATABILITY,
                SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_REPEAT,SHEETNAME_ADT_CERTIFICATE_AFAL,SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL
            };
            return names;
        }
    }
    /// <summary>获得模板中剩余的Sheet名称</summary>
    public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
    {

        // Under JJG the choice depends on the export type. Every other standard ignores the export
        // type and picks an ADT layout from the test data shape. Each branch converts and returns
        // exactly one key.
        if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
        {
            if (info.ExportType.ID == SheetType.Certificate.ID)
            {
                // A Pass calibration result keeps the certificate sheet; any other status keeps
                // the notice sheet.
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
            else if (info.ExportType.ID == SheetType.Record.ID)
            {
                // With as-found-and-as-left data, the AFAL forms are picked by IsRoundTrip alone.
                // A single data set combines IsRoundTrip and IsMultigroupData: round trip with
                // multiple groups gives HYSTERESIS_REPEAT, and neither flag gives plain RECORD.
                // data is dereferenced, so TestData must be a TemperatureTestData here.
                var data = info.Record.TestData as TemperatureTestData;
                if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
                {
                    if (data.IsRoundTrip)
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_HYSTERESIS_AFAL);
                    }
                    else
                    {
                        return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
                    }
                }
                else
                {
                    if (data.IsRoundTrip)
                    {
                        if (data.IsMultigroupData)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_HYSTERESIS_REPEAT);
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_HYSTERESIS);
                    }
                    else
                    {
                        if (data.IsMultigroupData)
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_REPEATABILITY);
                        else
                            return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
                    }
                }
            }
            else
            {
                // Any other export type falls back to the single record sheet.
                return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
            }
        }
        else
        {
            var data = info.Record.TestData as TemperatureTestData;
            // f is true when the UUT type ID is T_NOBLE_METAL_TC, T_CHEAP_METAL_TC, T_RTD or
            // T_THERMISTOR. It is passed to ConvertLanguageResourceToSheetName along with the
            // chosen key.
            bool f= (data.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_NOBLE_METAL_TC || data.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_CHEAP_METAL_TC||data.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_RTD)||(data.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.T_THERMISTOR);
            // Same AFAL rule as JJG records: IsRoundTrip selects the hysteresis form, and
            // IsMultigroupData is not consulted in this branch.
            if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
            {
                if (data.IsRoundTrip)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_HYSTERESIS_AFAL,f);
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL, f);
                }
            }
            else
            {
                if (data.IsRoundTrip)
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_HYSTERESIS, f);
                }
                else
                {
                    return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE,f);
                }
            }
        }
    }
    /// <summary>获得模板中需要删除的Sheet名称</summary>
    public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
    {
        // The remaining names are computed first. AllSheetNames is then filtered to drop the other
        // standard's keys and anything in the remaining list before conversion. The second
        // argument is fixed per standard: true for JJG, false otherwise.
        List<string> remainingSheeNames = GetRemainingTemplateSheetNames(info);
        if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
        {


            return ConvertLanguageResourceToSheetName(AllSheetNames
                .Where(t => !AllSheetNames_ADT.Contains(t))
                .Where(t => !remainingSheeNames.Contains(t)).ToList(), true);
        }
        else
        {
            return ConvertLanguageResourceToSheetName(AllSheetNames
                .Where(t => !AllSheetNames_JJG.Contains(t))
                .Where(t => !remainingSheeNames.Contains(t)).ToList(),false);
        }
    }
    #endregion
    #region  [AddRange/GetXXXExtendedInformation/ReturnZero]
        protected void AddRange(List<NPOIValue> data, List<object> list, string sheetName, int startRow, int startColumn, int interval)
        {



            int rowindex = startRow;
            foreach (var item in list)
            {
                data.Add(new NPOIValue(sheetName, startRow, startColumn, item));
            }
        }

        /// <summary>
        /// Builds a field string for a TCSetPointDataBase set point, or returns "" when sP or
        /// uutInfo is null. The layout is fixed: 3 leading fields, 12 sensor fields and 9 set-point
        /// fields, 24 in all, each followed by ┊. Every sensor branch pads with "Reserved fields"
        /// to exactly 12, so later fields keep their position whichever reference sensor is used.
        /// </summary>
        public string GetTCExtendedInformation(TCSetPointDataBase sP, string groupBinding, TemperatureUUTInfo uutInfo)
        {
            string result = string.Empty;
            if (sP == null || uutInfo == null)
                return result;
            // The reference sensor indicator is fetched and cast once per type. The first non-null
            // in the order STC, BTC, SPRT, RTD picks the branch. A missing reference makes all
            // four null and selects the all-placeholder branch.
            STCTechnicalIndicator stc = sP?.Reference?.TechnicalIndicatorManager
                                                                            .GetTemperatureSensorTechnicalIndicator()
                                                                            as STCTechnicalIndicator;
            BTCTechnicalIndicator btc = sP?.Reference?.TechnicalIndicatorManager
                                                                                .GetTemperatureSensorTechnicalIndicator()
                                                                                as BTCTechnicalIndicator;
            SPRTTechnicalIndicator sprt = sP?.Reference?.TechnicalIndicatorManager
                                                                                .GetTemperatureSensorTechnicalIndicator()
                                                                                as SPRTTechnicalIndicator;
            RTDTechnicalIndicator rtd = sP?.Reference?.TechnicalIndicatorManager
                                                                                .GetTemperatureSensorTechnicalIndicator()
                                                                                as RTDTechnicalIndicator;
            // Leading fields are the set-point value, the caller's group text and the UUT
            // electrical resolution.
            result += (sP?.TemperatureSetPoint.Value.ToString()) + "┊";
            result += groupBinding + "┊";
            result += uutInfo.ElectricalResolution.ToString() + "┊";

            if (stc != null)
            {
                result += stc.DecimalDigits.ToString() + "┊";
                result += stc.TDecimalDigits.ToString() + "┊";
                // Blank uncertainty and k values become "0.000" through ReturnZero, so these two
                // fields are never empty.
                result += ReturnZero(stc.Uncertainty) + "┊";
                result += ReturnZero(stc.KofUncertainty.ToString()) + "┊";
                result += stc.Zinc.ToString() + "┊";
                result += stc.Aluminum.ToString() + "┊";
                result += stc.Antimony.ToString() + "┊";
                result += stc.Copper.ToString() + "┊";
                // STC has four named fields after the first four, BTC five, and SPRT and RTD one
                // each; placeholders make up the rest of the 12.
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }
            else if (btc != null)
            {
                result += btc.DecimalDigits.ToString() + "┊";
                result += btc.TDecimalDigits.ToString() + "┊";
                result += ReturnZero(btc.Uncertainty) + "┊";
                result += ReturnZero(btc.KofUncertainty.ToString()) + "┊";
                result += btc.C1100.ToString() + "┊";
                result += btc.C1200.ToString() + "┊";
                result += btc.C1300.ToString() + "┊";
                result += btc.C1400.ToString() + "┊";
                result += btc.C1500.ToString() + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }
            else if (sprt != null)
            {
                result += sprt.DecimalDigits.ToString() + "┊";
                result += sprt.TDecimalDigits.ToString() + "┊";
                result += ReturnZero(sprt.Uncertainty) + "┊";
                result += ReturnZero(sprt.KofUncertainty.ToString()) + "┊";
                // RtpStringForCalculation comes through an as-cast. If sP is not a
                // TemperatureIndicatorSetPointDataBase, the field is empty but its separator is
                // still written.
                result += (sP as TemperatureIndicatorSetPointDataBase)?.RtpStringForCalculation + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }
            else if (rtd != null)
            {
                result += rtd.DecimalDigits.ToString() + "┊";
                result += rtd.TDecimalDigits.ToString() + "┊";
                result += ReturnZero(rtd.Uncertainty) + "┊";
                result += ReturnZero(rtd.KofUncertainty.ToString()) + "┊";
                result += (sP as TemperatureIndicatorSetPointDataBase)?.RtpStringForCalculation + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }
            else
            {
                // No recognised reference sensor: all 12 sensor fields are placeholders.
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }

            // Trailing set-point fields. The averages, deviation, cool average and compensating
            // value pass through ReturnZero, while the two delta strings and tString are written
            // as they are and may be empty.
            result += ReturnZero((sP as TemperatureIndicatorSetPointDataBase)?.RefAverageStringWithouteCool) + "┊";
            result += ReturnZero((sP as TemperatureIndicatorSetPointDataBase)?.RefeCoolAverageString) + "┊";
            result += ReturnZero((sP as TemperatureIndicatorSetPointDataBase)?.RefAverageStringWithCorrection) + "┊";
            result += ReturnZero(sP?.eTDeviationString) + "┊";
            result += ReturnZero(sP?.UUTeCoolAverageString) + "┊";
            result += sP?.DeltaString_e + "┊";
            result += sP?.DeltaString_t + "┊";
            result += ReturnZero(sP?.CompensatingValueString) + "┊";
            result += sP?.tString + "┊";
            return result;
        }

        /// <summary>
        /// Shorter variant for RTDSetPointData: 3 leading fields, 4 reference fields (SPRT first,
        /// then RTD, else placeholders) and 2 trailing fields, 9 in all, each ending with ┊.
        /// Returns "" when sP or uutInfo is null.
        /// </summary>
        public string GetRTDTypeExtendedInformation(RTDSetPointData sP, string groupBinding, TemperatureUUTInfo uutInfo)
        {
            string result = string.Empty;
            if (sP == null || uutInfo == null)
                return result;
            SPRTTechnicalIndicator sprt = sP?.Reference?.TechnicalIndicatorManager
                                                                .GetTemperatureSensorTechnicalIndicator()
                                                                as SPRTTechnicalIndicator;
            RTDTechnicalIndicator rtd = sP?.Reference?.TechnicalIndicatorManager
                                                                .GetTemperatureSensorTechnicalIndicator()
                                                                as RTDTechnicalIndicator;
            // Same leading fields as GetTCExtendedInformation, so both strings share their first
            // three positions.
            result += (sP?.TemperatureSetPoint.Value.ToString()) + "┊";
            result += groupBinding + "┊";
            result += uutInfo.ElectricalResolution.ToString() + "┊";

            if (sprt != null)
            {
                result += sprt.DecimalDigits.ToString() + "┊";
                result += sprt.TDecimalDigits.ToString() + "┊";
                result += ReturnZero(sprt.Uncertainty) + "┊";
                result += ReturnZero(sprt.KofUncertainty.ToString()) + "┊";
            }
            else if (rtd != null)
            {
                result += rtd.DecimalDigits.ToString() + "┊";
                result += rtd.TDecimalDigits.ToString() + "┊";
                result += ReturnZero(rtd.Uncertainty) + "┊";
                result += ReturnZero(rtd.KofUncertainty.ToString()) + "┊";
            }
            else
            {
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
                result += "Reserved fields" + "┊";
            }
            // The trailing fields do not go through ReturnZero, so they can be empty. Both are
            // empty when sP is not a TemperatureIndicatorSetPointDataBase.
            result += (sP as TemperatureIndicatorSetPointDataBase)?.RtpStringForCalculation + "┊";
            result += (sP as TemperatureIndicatorSetPointDataBase)?.RefAverageStringWithCorrection + "┊";
            return result;
        }

        /// <summary>
        /// Maps null or "" to "0.000"; any other string, including whitespace, is returned
        /// unchanged.
        /// </summary>
        private string ReturnZero(string value)
        {
            if (value == null || value == "")
            {
                return "0.000";
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// Turns a digit count into the smallest step it shows: 10 to the power of minus the count,
        /// formatted with that many decimals. For example, 2 gives "0.01" and 0 gives "1"; null
        /// gives "". The number is formatted with the current culture, so the decimal separator
        /// follows it.
        /// </summary>
        private string ReturnDecimalDigitsFormat(short? decimalDigits)
        {
            if (decimalDigits == null)
                return "";
            else
                return Math.Pow(10, -(decimalDigits.Value)).ToString($"F{decimalDigits}");
        }
        #endregion
    }
}
