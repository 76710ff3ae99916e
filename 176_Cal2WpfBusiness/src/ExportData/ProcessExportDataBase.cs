/*
 * Builds the list of cell writes (NPOIValue entries) that fill an Excel calibration template for a
 * process-instrument record, and chooses which of the certificate, record and result-notice sheets
 * the template keeps or deletes. GetNPOIData starts from the base exporter's values and then
 * appends the BaseInfo sheet values, the two data sheets and any other data. The BaseInfo part
 * draws on CalRecord and Certificate: device, customer, calibration conditions, lab and reference
 * standards. The data-sheet and other-data hooks return empty lists here, so subclasses supply the
 * measured values. The cover overrides extend the base cover values with accuracy and the test
 * conclusion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using System.Text;
using Cal2.DomainModel;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 过程数据导出
    /// </summary>
    public partial class ProcessExportDataBase : ExportDataBase
    {
        /// <summary>
        /// 计量证书模板对应的“证书”工作簿名
        /// </summary>
        public static string CertificateLangRes = LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE");

        /// <summary>
        /// 计量证书模板对应的“记录”工作簿名
        /// </summary>
        public static string RecordLangRes = LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD");

        /// <summary>
        /// 计量证书模板对应的“结果说明”工作簿名
        /// </summary>
        public static string ResultRecordLangRes = LanguageHelper.Instance.GetString("LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE");

        /// <summary>
        /// Each exporter reports a distinct ExportDataType; this one returns DpcProcess.
        /// </summary>
        public override ExportDataType DataType
        {
            get { return ExportDataType.DpcProcess; }
        }

        /// <summary>
        /// Every BaseInfo entry built below targets this fixed name, so the template must contain a
        /// sheet with exactly this name.
        /// </summary>
        public override string InfoSheetName
        {
            get { return "BaseInfo"; }
        }

        /// <summary>
        /// The data-sheet names are fixed strings that subclasses' GetData1 and GetData2 entries
        /// can target; they must match the template's sheet names.
        /// </summary>
        public override string Data1SheetName
        {
            get
            {
                return "CalData1";
            }
        }

        public override string Data2SheetName
        {
            get
            {
                return "CalData2";
            }
        }

        /// <summary>
        /// InitialSheetName is overridden here but not read anywhere in this class.
        /// </summary>
        public override string InitialSheetName
        {
            get
            {
                return "Initial";
            }
        }

        /// <summary>
        /// 获取数据信息
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // The base values come first and this class's values are appended after them, so the
            // list order is base, BaseInfo, first data sheet, second data sheet, then other data.
            List<NPOIValue> tmp = base.GetNPOIData(certificate);
            tmp.AddRange(this.GetInfo());
            // GetData1 and GetData2 are virtual, so on a subclass these calls produce that
            // instrument's measurement rows; on this class they add nothing.
            tmp.AddRange(this.GetData1());
            tmp.AddRange(this.GetData2());
            tmp.AddRange(this.GetOtherData());
            return tmp;
        }

        /// <summary>
        /// The as-found data (the first data sheet); each kind of process instrument writes its
        /// own, the base writes none.
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetData1()
        {
            // An empty list means this class writes nothing to the first data sheet.
            return new List<NPOIValue>();
        }

        /// <summary>
        /// The as-left data (the second data sheet); each kind of process instrument writes its
        /// own, the base writes none.
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetData2()
        {
            // Empty for the same reason as GetData1: the second data sheet gets no writes unless a
            // subclass overrides this.
            return new List<NPOIValue>();
        }

        #region 导出BaseInfo工作表

        /// <summary>
        /// Gathers the BaseInfo sheet in a fixed order: device identity, unchanging device
        /// parameters, result-dependent parameters, calibration details, then reference standards.
        /// Each part returns an empty list when its source object is null, so a partly filled
        /// record still exports.
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetInfo()
        {
            List<NPOIValue> returnObj = new List<NPOIValue>();
            returnObj.AddRange(this.GetUUTInfo_BaseInfo());
            returnObj.AddRange(this.GetUUTInfo_IndexInfo_NotChanged());
            returnObj.AddRange(this.GetUUTInfo_IndexInfoWithChanged());
            returnObj.AddRange(this.GetCalibrationInfo());
            returnObj.AddRange(this.GetReferenceInfo());
            return returnObj;
        }

        /// <summary>
        /// Hook for subclasses that write to sheets other than BaseInfo and the two data sheets;
        /// the base adds nothing.
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetOtherData()
        {
            return new List<NPOIValue>();
        }

        /// <summary>
        /// 导出送检设备基本信息
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetUUTInfo_BaseInfo()
        {
            List<NPOIValue> returnObj = new List<NPOIValue>();

            // When the record has no UUTInfo, the method returns an empty list and none of the
            // device rows, customer rows or row 25 are written.
            var UUTInfo = CalRecord.UUTInfo;
            if (UUTInfo != null)
            {
                // This method addresses cells by numeric row and column, while the later methods
                // use "column,row" strings such as "D,4"; both forms target the same BaseInfo
                // sheet.
                returnObj.Add(new NPOIValue(InfoSheetName, 3, 1, UUTInfo.UUTType));
                // A record without a category still gets a value here: the localized default
                // category name.
                returnObj.Add(new NPOIValue(InfoSheetName, 4, 1, (UUTInfo.Catagory == null ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : UUTInfo.Catagory.Name)));
                returnObj.Add(new NPOIValue(InfoSheetName, 5, 1, UUTInfo.UUTName));
                returnObj.Add(new NPOIValue(InfoSheetName, 7, 1, UUTInfo.Model));
                returnObj.Add(new NPOIValue(InfoSheetName, 9, 1, UUTInfo.FactoryNo));
                returnObj.Add(new NPOIValue(InfoSheetName, 11, 1, UUTInfo.SampleNo));
                returnObj.Add(new NPOIValue(InfoSheetName, 13, 1, UUTInfo.ConsignationNo));
                returnObj.Add(new NPOIValue(InfoSheetName, 15, 1, UUTInfo.Manufacturer));
                returnObj.Add(new NPOIValue(InfoSheetName, 17, 1, UUTInfo.ManufactureDate));
                returnObj.Add(new NPOIValue(InfoSheetName, 19, 1, UUTInfo.Customer));
                returnObj.Add(new NPOIValue(InfoSheetName, 21, 1, UUTInfo.ReserveNoOne));
                returnObj.Add(new NPOIValue(InfoSheetName, 23, 1, UUTInfo.ReserveNoTwo));
                returnObj.Add(new NPOIValue(InfoSheetName, 41, 1, UUTInfo.DUTNo));
                var customerInfo = UUTInfo.CustomerObject;
                // The customer rows 67 to 83 are written only when a customer object is attached;
                // otherwise those cells keep whatever the template holds.
                if (customerInfo != null)
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, 67, 1, customerInfo.Name));
                    returnObj.Add(new NPOIValue(InfoSheetName, 69, 1, customerInfo.Address));
                    returnObj.Add(new NPOIValue(InfoSheetName, 71, 1, customerInfo.Contacts));
                    returnObj.Add(new NPOIValue(InfoSheetName, 73, 1, customerInfo.Telephone));
                    returnObj.Add(new NPOIValue(InfoSheetName, 75, 1, customerInfo.Website));
                    returnObj.Add(new NPOIValue(InfoSheetName, 77, 1, customerInfo.Fax));
                    returnObj.Add(new NPOIValue(InfoSheetName, 79, 1, customerInfo.Email));
                    returnObj.Add(new NPOIValue(InfoSheetName, 81, 1, customerInfo.ZipCode));
                    returnObj.Add(new NPOIValue(InfoSheetName, 83, 1, customerInfo.Remark));
                }
                // The ID of the globally selected task-name setting picks which device number goes
                // into row 25. For example, ID 30 copies SampleNo and ID 50 copies ReserveNoTwo.
                // Any ID other than 10, 30, 40 or 50 (such as 20) falls back to FactoryNo.
                var IDTag = GlobalParam.Instance.SelectedTaskNameNoSetting.ID;
                string repaceNoOneorTwo = string.Empty;
                switch (IDTag)
                {
                    case 10:
                        repaceNoOneorTwo = UUTInfo.ConsignationNo;
                        break;
                    case 30:
                        repaceNoOneorTwo = UUTInfo.SampleNo;
                        break;
                    case 40:
                        repaceNoOneorTwo = UUTInfo.ReserveNoOne;
                        break;
                    case 50:
                        repaceNoOneorTwo = UUTInfo.ReserveNoTwo;
                        break;
                    default:
                        repaceNoOneorTwo = UUTInfo.FactoryNo;
                        break;
                }
                // Row 25 repeats one of the numbers already written in rows 9 to 23, so the
                // template can show the chosen number in one fixed place.
                returnObj.Add(new NPOIValue(InfoSheetName, 25, 1, repaceNoOneorTwo));
            }
            return returnObj;
        }

        /// <summary>
        /// 导出送检设备参数信息（不变部分）
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetUUTInfo_IndexInfo_NotChanged()
        {
            List<NPOIValue> returnObj = new List<NPOIValue>();
            var UUTInfo = CalRecord.UUTInfo;
            if (UUTInfo != null)
            {
                // Cell addresses here are "column,row" strings. The service-condition description
                // is written for every device type.
                returnObj.Add(new NPOIValue(InfoSheetName, "D,4", UUTInfo.ServiceCondition.Description));//使用条件
                // Only ProcessGaugeInfo records carry full-scale accuracy and resolution. For any
                // other UUTInfo type, this method writes only the service condition.
                var processInfo = UUTInfo as ProcessGaugeInfo;
                if (processInfo != null)
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, "D,6", processInfo.FullScaleAccuracy));//满量程精度
                    returnObj.Add(new NPOIValue(InfoSheetName, "D,8", processInfo.Resolution));//分辨率
                }
            }
            return returnObj;
        }

        /// <summary>
        /// 导出送检设备参数信息（结果更改部分设备）
        /// </summary>
        public virtual IEnumerable<NPOIValue> GetUUTInfo_IndexInfoWithChanged()
        {
            // Hook for subclasses whose device parameters depend on the calibration result; the
            // base returns an empty list.
            List<NPOIValue> returnObj = new List<NPOIValue>();
            
            return returnObj;
        }

        /// <summary>
        /// 导出校准信息
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<NPOIValue> GetCalibrationInfo()
        {
            List<NPOIValue> returnObj = new List<NPOIValue>();

            // With no CalibrationInfo, this method writes nothing, including the lab block.
            var calibrationInfo = CalRecord.CalibrationInfo;
            if (calibrationInfo != null)
            {
                returnObj.Add(new NPOIValue(InfoSheetName, "M,4", calibrationInfo.RecordNo));//记录编号
                returnObj.Add(new NPOIValue(InfoSheetName, "M,6", this.Certificate.CertNo));//证书编号
                returnObj.Add(new NPOIValue(InfoSheetName, "M,8", this.GetCalItemSettingTxt(calibrationInfo.CalibrationResult, "Conclusion")));//校准结论（模板里有对应的转译，若转译不存在则返回）
                // GetConclusionDescription can fall back to localized pass or fail text, so M,9
                // may be filled even when M,8 has no translated conclusion.
                returnObj.Add(new NPOIValue(InfoSheetName, "M,9", this.GetConclusionDescription()));//校准结论结论描述，由结论状态和模板的转译文件共同决定
                // Both branches write the same cells (M,10 to M,26), so the template reads the
                // environment from one place whether single values or ranges were recorded. For
                // example, with Temperature 20 and TemperatureUnit "°C", M,10 gets 20 and M,14
                // gets "20°C". Humidity 55 gives "55%RH" in M,20.
                if (!calibrationInfo.IsEnvironmentRange)
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,10", calibrationInfo.Temperature));//温度值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,14", calibrationInfo.Temperature + calibrationInfo.TemperatureUnit));//温度符私有值（如带单位）
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,16", calibrationInfo.Humidity));//湿度值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,20", calibrationInfo.Humidity + "%RH"));//湿度私有值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,22", calibrationInfo.Atmosphere));//大气压力值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,26", calibrationInfo.Atmosphere + calibrationInfo.AtmosphereUnit));//大气压力私有值
                }
                else
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,10", calibrationInfo.EnvitonmentTemperatureRange));//温度值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,14", calibrationInfo.EnvitonmentTemperatureRange + calibrationInfo.TemperatureUnit));//温度符私有值（如带单位）
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,16", calibrationInfo.EnvitonmentHumidityRange));//湿度值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,20", calibrationInfo.EnvitonmentHumidityRange + "%RH"));//湿度私有值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,22", calibrationInfo.EnvitonmentAtmosphereRange));//大气压力值
                    returnObj.Add(new NPOIValue(InfoSheetName, "M,26", calibrationInfo.EnvitonmentAtmosphereRange + calibrationInfo.AtmosphereUnit));//大气压力私有值
                }
                // The unit cells are written after either branch, so they are filled whether or
                // not ranges were used.
                returnObj.Add(new NPOIValue(InfoSheetName, "M,12", calibrationInfo.TemperatureUnit));//温度单位
                returnObj.Add(new NPOIValue(InfoSheetName, "M,18", "%RH"));//湿度单位
                returnObj.Add(new NPOIValue(InfoSheetName, "M,24", calibrationInfo.AtmosphereUnit));//大气压单位
                returnObj.Add(new NPOIValue(InfoSheetName, "M,28", calibrationInfo.Verifier));//检定
                returnObj.Add(new NPOIValue(InfoSheetName, "M,30", calibrationInfo.Auditor));//核验
                returnObj.Add(new NPOIValue(InfoSheetName, "M,32", calibrationInfo.Approver));//批准
                returnObj.Add(new NPOIValue(InfoSheetName, "M,36", calibrationInfo.BusinessType));//校准类别
                returnObj.Add(new NPOIValue(InfoSheetName, "M,38", calibrationInfo.CalibrationDate));//校准日期
                returnObj.Add(new NPOIValue(InfoSheetName, "M,40", calibrationInfo.CalIntervalValue));//间隔数值
                returnObj.Add(new NPOIValue(InfoSheetName, "M,42", calibrationInfo.CalIntervalDateTypeObject));//间隔类型
                returnObj.Add(new NPOIValue(InfoSheetName, "M,44", calibrationInfo.DueDate));//有效期至
                returnObj.Add(new NPOIValue(InfoSheetName, "M,46", calibrationInfo.ReceivedDate));//接收日期
                returnObj.Add(new NPOIValue(InfoSheetName, "M,48", calibrationInfo.VerificationDate));//核验日期
                returnObj.Add(new NPOIValue(InfoSheetName, "M,50", calibrationInfo.ApproveDate));//批准日期
                // Joins the interval value with the string form of the interval type object. For
                // example, a value of 12 and a type whose text is "Month" give "12Month".
                returnObj.Add(new NPOIValue(InfoSheetName, "M,52", calibrationInfo.CalIntervalValue.ToString() + calibrationInfo.CalIntervalDateTypeObject));//校验周期
                var labInfo = calibrationInfo.LabInfo;
                // The lab rows O,4 to O,28 are written only when LabInfo is set.
                if (labInfo != null)
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,4", labInfo.Name));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,6", labInfo.Address));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,8", labInfo.Contacts));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,10", labInfo.Telephone));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,12", labInfo.ZipCode));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,14", labInfo.Fax));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,16", labInfo.Website));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,18", labInfo.Email));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,20", labInfo.CalPlace));
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,22", labInfo.GrantCertNo));//授权证书编号
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,24", labInfo.ISOCertNo));//ISO证书编号
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,26", labInfo.LabCertNo));//ILAC证书编号
                    returnObj.Add(new NPOIValue(InfoSheetName, "O,28", labInfo.Remark));
                }
            }

            return returnObj;
        }

        /// <summary>
        /// 获取转移的结论描述
        /// </summary>
        /// <returns></returns>
        protected virtual string GetConclusionDescription()
        {
            // Returns an empty string when there is no CalibrationInfo, and the caller writes that
            // empty string into M,9.
            var calibrationInfo = CalRecord.CalibrationInfo;
            string conclusionDesp = string.Empty;
            if (calibrationInfo != null)
            {
                // The three-argument call is asked first; only an empty or null result triggers
                // the localized fallback below.
                conclusionDesp = this.GetCalItemSettingTxt(calibrationInfo.CalibrationResult, "Conclusion", false);
                if (string.IsNullOrEmpty(conclusionDesp))
                {
                    // The fallback keys on Certificate.CertResult, not on
                    // CalibrationInfo.CalibrationResult. Pass and UnPass each build the status
                    // text, the literal "#BD8#", then the level text. Any other status leaves the
                    // description empty.
                    if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)// 合格
                    {
                        conclusionDesp = String.Format("{0}{1}{2}",
                                                                                                LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S"), "#BD8#",
                                                                                                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    }
                    else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)// 不合格
                    {
                        conclusionDesp = String.Format("{0}{1}{2}",
                                                                                                 LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S"), "#BD8#",
                                                                                                 LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL"));
                    }
                }
            }
            return conclusionDesp;
        }

        /// <summary>
        /// 导出可以公开的校准设备信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetReferenceInfo()
        {
            // Writes one column per reference standard on BaseInfo. The count cell AB,2 is written
            // only when at least one device exists.
            var returnObj = new List<NPOIValue>();

            //导出参考标准
            var calInfo = CalRecord.CalibrationInfo;
            if (calInfo != null)
            {
                var deviceList = calInfo.CalibrationDeviceList;
                if (deviceList != null && deviceList.Count > 0)
                {
                    returnObj.Add(new NPOIValue(InfoSheetName, "AB,2", deviceList.Count));//参考标准数量
                    for (int i = 0; i < deviceList.Count; i++)
                    {
                        // Each device's column is column X shifted right by its index i. If the
                        // helpers convert letters to numbers and back, device 0 goes to X, device
                        // 1 to Y, device 2 to Z and device 3 to AA.
                        int numIndex = ExportCellCRToNumHelper.FromNumberSystem26("X");  //参考标准开始位置转成数字列
                        string xIndex = ExportCellCRToNumHelper.ToNumberSystem26(numIndex + i);//参考标准对应的每列
                        // Each device fills rows 4 to 48 of its column, mostly every other row;
                        // row 27 sits between the uncertainty at 26 and the lab asset number at
                        // 28.
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",4", deviceList[i].DeviceName));//名称
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",6", deviceList[i].DeviceNo));//编号
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",8", deviceList[i].Manufacturer));//生产厂家
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",10", deviceList[i].CalDate));//上次校准日期
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",12", deviceList[i].CertNo));//上次校准证书编号
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",14", deviceList[i].CalIntervalValue));//计量特性--间隔值
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",16", deviceList[i].CalIntervalDateTypeObject));//计量特性--间隔类型
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",18", deviceList[i].CalIntervalDateStr));//计量特性--间隔
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",20", deviceList[i].Model));//型号
                        // Rows 24 and 22 are added out of order, but they address different cells,
                        // so the order of these two entries does not matter.
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",24", deviceList[i].DueDate));//有效期至
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",22", deviceList[i].ManufactureDate));//出厂日期
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",26", deviceList[i].Uncertainty));//溯源情况--不确定度
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",27", deviceList[i].ExtendUncertainty));//溯源情况--带包含因子
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",28", deviceList[i].LabDeviceNo));//实验室资产号
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",30", deviceList[i].Remark));//备注
                        // Rows 32 to 48 hold standard range, accuracy and per-kind fields for
                        // pressure gauges, multimeters and pressure controllers, written for every
                        // device whether or not they apply.
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",32", deviceList[i].StandardRange));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",34", deviceList[i].StandardAccuracy));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",36", deviceList[i].PressureGauge_Uncertainty));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",38", deviceList[i].Multimeter_Measurement));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",40", deviceList[i].Multimeter_Source));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",42", deviceList[i].Multimeter_Other));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",44", deviceList[i].PressureController_Range));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",46", deviceList[i].PressureController_ControlVolatility));
                        returnObj.Add(new NPOIValue(InfoSheetName, xIndex + ",48", deviceList[i].PressureController_Other));
                    }
                }
            }

            return returnObj;
        }

        #endregion

        /// <summary>
        /// 获取“结果封面信息”模板对应的“证书”工作簿名
        /// </summary>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // For JJG records, a certificate export keeps the certificate sheet when the
            // calibration result passes and the result-notice sheet otherwise. A record export
            // keeps the record sheet. For all other standard types, the export type alone picks
            // the certificate or record sheet. An export type that is neither certificate nor
            // record returns an empty list.
            var obj = new List<string>();
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    // Pass is checked by comparing StatusID values of the record passed in through
                    // info, not of CalRecord.
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                    {
                        obj.Add(CertificateLangRes);
                    }
                    else
                        obj.Add(ResultRecordLangRes);
                }
                else if (info.ExportType.ID == SheetType.Record.ID)
                    obj.Add(RecordLangRes);
            }
            else
            {
                if (info.ExportType.ID == SheetType.Certificate.ID)
                    obj.Add(CertificateLangRes);
                else if (info.ExportType.ID == SheetType.Record.ID)
                    obj.Add(RecordLangRes);
            }
            return obj;
        }

        /// <summary>
        /// 获取“结果封面信息”模板中不需要导出的“工作簿”名称
        /// </summary>
        /// <returns></returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // Starts from all three localized sheet names and removes the ones to keep. For
            // example, a failing JJG certificate export returns the certificate and record names,
            // and a JJG record export returns the certificate and result-notice names.
            var obj = new List<string> { CertificateLangRes, RecordLangRes, ResultRecordLangRes };
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                if (info.ExportType.ID == SheetType.Certificate.ID)
                {
                    if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                    {
                        obj.Remove(CertificateLangRes);
                    }
                    else
                        obj.Remove(ResultRecordLangRes);
                }
                else if (info.ExportType.ID == SheetType.Record.ID)
                    obj.Remove(RecordLangRes);
            }
            else
            {
                // Outside JJG, the result-notice name is always taken off this list. A non-JJG
                // certificate export therefore returns only the record name, and neither list
                // contains the result-notice name.
                obj.Remove(ResultRecordLangRes);
                if (info.ExportType.ID == SheetType.Certificate.ID)
                    obj.Remove(CertificateLangRes);
                else if (info.ExportType.ID == SheetType.Record.ID)
                    obj.Remove(RecordLangRes);
            }
            return obj;
        }

        #region cover part

        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // Keeps every base cover entry and adds the full-scale accuracy at row 15, column 3 of
            // the hidden cover sheet, only when the device is a ProcessGaugeInfo.
            List<NPOIValue> returnObj = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
            var UUTInfo = CalRecord.UUTInfo as ProcessGaugeInfo;
            if (UUTInfo != null) returnObj.Add(new NPOIValue(CoverHideSheetName, 15, 3, UUTInfo.FullScaleAccuracy));
            return returnObj;
        }

        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            List<NPOIValue> returnObj = base.GetCoverResultInfo(isAsLeft);
            // GetTestData receives the isAsLeft flag. When it returns null, only the base cover
            // values are returned; otherwise the test result's translated conclusion is added
            // under the RESULT item.
            var testData = GetTestData(isAsLeft);
            if (testData != null) returnObj.AddRange(GetCoverParamResult(CoverResultItem.RESULT, GetCalItemSettingTxt(testData.TestResult, "Conclusion")));
            return returnObj;
        }

        #endregion
    }
}
