/*
 * Turns a pressure calibration record into NPOIValue cell entries for certificate spreadsheet
 * templates, and decides which template sheets are kept or deleted. GetNPOIData starts from the
 * base cells and appends the BaseInfo sections (instrument, calibration, results, measurement
 * standards), then the as-found and as-left data sections. Each section is built by its own method
 * that returns a fresh list. Several of these methods are virtual, and some return empty lists
 * here for derived exporters to fill. All sections read the inherited CalRecord, TestData and
 * Certificate. The sheet-name members list template resource keys, and the remaining/deleting pair
 * picks among them by standard type, export type, instrument type, test-data type and cycle count.
 */
using Cal2.DomainModel.Calibration.TestData;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// 压力导出通用类
    /// </summary>
    public class PressureExportDataBase : ExportDataBase
    {
        #region resource

        /// <summary>
        /// Each SHEETNAME constant is a language resource key, not a sheet name. The code passes
        /// these keys to ConvertLanguageResourceToSheetName to get the names it keeps or deletes.
        /// These four belong to the JJG certificate export. GetRemainingTemplateSheetNames keeps
        /// the CERTIFICATE sheet when the calibration result is Pass and the NOTICE sheet for any
        /// other status.
        /// </summary>
        public const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";//压力:CSJL-本底打印模版
        public const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";//压力:CSJZS-本底打印模版
        public const string SHEETNAME_SELVENO_CERTIFICATE_BLANK = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE_BLANK";//压力:CSJL-B4打印模版
        public const string SHEETNAME_SELVENO_NOTICE_BLANK = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE_BLANK";//压力:CSJZS-B4打印模版


        /// <summary>
        /// The RECORD family serves JJG record exports whose test data is not as-found-and-as-left.
        /// RECORD itself is kept for the ten device types listed in GetRemainingTemplateSheetNames.
        /// For other types, ONE, TWO or THREE is chosen by a profile cycle count of 1, 2 or 3, and
        /// X is used for any other count, including no count at all.
        /// </summary>
        public const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";//压力:CSJLZS记录-本底打印模版，基本误差数据最多4行
        public const string SHEETNAME_SELVENO_RECORD_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_ONE";//压力:CSJLZS恒速循环（一变循环）-本底打印模版
        public const string SHEETNAME_SELVENO_RECORD_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_TWO";//压力:CSJLZS恒速循环（二变循环标定和非标）-本底打印模版
        public const string SHEETNAME_SELVENO_RECORD_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_THREE";//压力:CSJLZS恒速循环（三变循环）-本底打印模版
        public const string SHEETNAME_SELVENO_RECORD_X = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_X";//压力:CSJLZS恒速循环（多变循环）-本底打印模版

        public const string SHEETNAME_SELVENO_RECORD_ALTITUDE_CORRECTION = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_ALTITUDE_CORRECTION";//压力:CSJLZS高度修正基本信息-本底打印模版

        /// <summary>
        /// The AFAL family is the as-found-and-as-left counterpart of the RECORD family and is
        /// chosen the same way. It has no catch-all sheet, though: a cycle count outside 1 to 3
        /// leaves the choice to the base class result.
        /// </summary>
        public const string SHEETNAME_SELVENO_RECORD_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL";//压力:CSJLZS校准原始记录
        public const string SHEETNAME_SELVENO_RECORD_AFAL_ONE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_ONE";//压力:CSJLZS校准原始记录-定点
        public const string SHEETNAME_SELVENO_RECORD_AFAL_TWO = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_TWO";//压力:CSJLZS校准原始记录-循环
        public const string SHEETNAME_SELVENO_RECORD_AFAL_THREE = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_THREE";//压力:CSJLZS校准原始记录-循环

        /// <summary>
        /// ADT keys apply when the record's standard type is not JJG. The AFAL variant is kept for
        /// as-found-and-as-left records and the plain certificate for all others, whatever the
        /// export type or device type.
        /// </summary>
        public const string SHEETNAME_ADT_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE";//压力:校验证本底打印模版（校验证和校验记录）
        public const string SHEETNAME_ADT_CERTIFICATE_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL";//压力:校验证本底打印模版（校验证和校验记录和校验原始记录）
        public const string SHEETNAME_ADT_CERTIFICATE_BLANK = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_BLANK";//压力:校验证B4打印模版（校验证和校验记录）
        public const string SHEETNAME_ADT_CERTIFICATE_AFAL_BLANK = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL_BLANK";//压力:校验证B4打印模版（校验证和校验记录和校验原始记录）

        #endregion

        #region public

        /// <summary>
        /// 导出数据类型
        /// </summary>
        public override ExportDataType DataType
        {
            // The value is fixed and does not depend on the record being exported.
            get { return ExportDataType.Pressure; }
        }

        /// <summary>
        /// sheet名称（基本信息）
        /// </summary>
        public override string InfoSheetName
        {
            // These four names are used as the first argument of the NPOIValue entries built in
            // this class. BaseInfo receives all instrument, customer, calibration, lab, norm,
            // device and standard cells.
            get { return "BaseInfo"; }
        }

        /// <summary>
        /// sheet名称（检测数据1，最左边）
        /// </summary>
        public override string Data1SheetName
        {
            // CalData1 holds the as-found data. It holds the as-left data instead when the record
            // has no as-found data, as decided in GetData2_TestItemInfo.
            get { return "CalData1"; }
        }

        /// <summary>
        /// sheet名称（检测数据2，最右边）
        /// </summary>
        public override string Data2SheetName
        {
            // CalData2 is used only when as-found data exists, and then it holds the as-left data.
            get { return "CalData2"; }
        }

        /// <summary>
        /// sheet名称（初始数据项和数据点）
        /// </summary>
        public override string InitialSheetName
        {
            get { return "Initial"; }
        }

        /// <summary>
        /// 获取所有的单元格数据
        /// </summary>
        /// <param name="certificate"></param>
        /// <returns></returns>
        public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // The base class cells come first. This class then appends the BaseInfo cells and the
            // two data sections, so an entry's position in the result follows this call order.
            List<NPOIValue> list = base.GetNPOIData(certificate);
            list.AddRange(this.GetInfo());
            list.AddRange(this.GetData1());
            list.AddRange(this.GetData2());
            return list;
        }

        /// <summary>
        /// 获取基本信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo()
        {
            // Sections are concatenated in a fixed order. Each returns a new list and may add
            // nothing, for example when the record part it reads is null.
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(this.GetInfo_UUTInfo());//被校仪器信息
            list.AddRange(this.GetInfo_CalibrationInfo());//校准信息
            list.AddRange(this.GetInfo_CalibrationResultInfo());//校准结果信息
            list.AddRange(this.GetInfo_CalibrationResultData());//校准结果大量数据信息
            list.AddRange(this.GetInfo_MeasurementStandardInfo());//测量标准信息
            return list;
        }

        #region 被校仪器信息
        /// <summary>
        /// 被校仪器信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(this.GetInfo_UUTInfo_UUTBaseInfo());//被校仪器信息-基本信息
            list.AddRange(this.GetInfo_UUTInfo_UUTIndexInfo());//被校仪器信息-指标信息
            list.AddRange(this.GetInfo_UUTInfo_CustomerInfo());//被校仪器信息-送检单位信息
            return list;
        }

        /// <summary>
        /// 被校仪器信息-基本信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            UUTBaseInfo uut = this.CalRecord.UUTInfo;
            // With no UUTInfo, no cell is written. Otherwise every field goes to second index 1.
            // The first index steps by 2 from 5 to 41, except 3 to 5 and 21 to 25, which step by
            // 1. Moving a field in the template means changing its number here.
            if (uut != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 1, uut.UUTType));//设备类别
                // A null category is exported as the localized default-category text instead of
                // being left empty.
                list.Add(new NPOIValue(this.InfoSheetName, 4, 1, uut.Catagory == null ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : uut.Catagory.Name));//分类
                list.Add(new NPOIValue(this.InfoSheetName, 5, 1, uut.UUTName));//名称
                list.Add(new NPOIValue(this.InfoSheetName, 7, 1, uut.Model));//型号规格
                list.Add(new NPOIValue(this.InfoSheetName, 9, 1, uut.FactoryNo));//出厂编号
                list.Add(new NPOIValue(this.InfoSheetName, 11, 1, uut.SampleNo));//样品编号
                list.Add(new NPOIValue(this.InfoSheetName, 13, 1, uut.ConsignationNo));//委托单编号
                list.Add(new NPOIValue(this.InfoSheetName, 15, 1, uut.Manufacturer));//制造厂
                list.Add(new NPOIValue(this.InfoSheetName, 17, 1, uut.ManufactureDate));//制造月份
                list.Add(new NPOIValue(this.InfoSheetName, 19, 1, uut.WorkMeidum));//工作介质
                list.Add(new NPOIValue(this.InfoSheetName, 21, 1, uut.Uncertainty));//准确度等级
                list.Add(new NPOIValue(this.InfoSheetName, 22, 1, uut.EUncertainty));//扩展不确定度
                list.Add(new NPOIValue(this.InfoSheetName, 23, 1, uut.Customer));//送检单位
                list.Add(new NPOIValue(this.InfoSheetName, 24, 1, uut.CustomerAddress));//地址
                list.Add(new NPOIValue(this.InfoSheetName, 25, 1, uut.InstallLocation));//装置位置
                list.Add(new NPOIValue(this.InfoSheetName, 27, 1, uut.ReserveNoOne));//预留编号1
                list.Add(new NPOIValue(this.InfoSheetName, 29, 1, uut.ReserveNoTwo));//预留编号2
                list.Add(new NPOIValue(this.InfoSheetName, 31, 1, uut.OriginalAccuracyStr));//原始等级
                list.Add(new NPOIValue(this.InfoSheetName, 33, 1, uut.Remark));//备注
                list.Add(new NPOIValue(this.InfoSheetName, 35, 1, uut.InstallMode));//安装方式
                list.Add(new NPOIValue(this.InfoSheetName, 37, 1, uut.ConnectionType));//连接方式
                list.Add(new NPOIValue(this.InfoSheetName, 39, 1, uut.OtherInformation));//其他信息
                list.Add(new NPOIValue(this.InfoSheetName, 41, 1, uut.DUTNo));//DUT号
            }
            return list;
        }

        /// <summary>
        /// 被校仪器信息-指标信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            // The cast gives null for any UUTInfo that is not a PressureGaugeInfo, so other
            // instrument types get none of these index cells.
            var uut = this.CalRecord.UUTInfo as PressureGaugeInfo;
            if (uut != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 3, uut.ServiceCondition));//使用情况
                list.Add(new NPOIValue(this.InfoSheetName, 5, 3, uut.SensorType));//传感器类型
                // The null-conditional chain writes a null value when the range or either bound is
                // missing, instead of throwing.
                list.Add(new NPOIValue(this.InfoSheetName, 9, 3, uut.Range?.Down?.P));//量程下限
                list.Add(new NPOIValue(this.InfoSheetName, 11, 3, uut.Range?.Up?.P));//量程上限

                // For sensor type A, the range and unit are written as text with ".a" appended, so
                // a unit whose text is "MPa" becomes "MPa.a". A null range or unit formats as an
                // empty argument, giving just ".a". Other sensor types pass the range and unit
                // objects themselves.
                if (uut.SensorType == PressureSensorType.A)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 7, 3, string.Format("{0}.a", uut.Range)));//量程
                    list.Add(new NPOIValue(this.InfoSheetName, 13, 3, string.Format("{0}.a", uut.Range?.Unit)));//量程单位
                }
                else
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 7, 3, uut.Range));//量程
                    list.Add(new NPOIValue(this.InfoSheetName, 13, 3, uut.Range?.Unit));//量程单位
                }

                //解决1.0级验证等级1问题
                object accuracyfsInfo = uut.Accuracy?.FSPercent;
                // The accuracy cell normally gets FSPercent as a double, or null when Accuracy is
                // null. It is replaced by a one-decimal string only for a verification-level
                // accuracy whose value is whole and not NaN. For example, 1 becomes "1.0", while
                // 1.6 and NaN keep their double value. The % 1 == 0 test is what detects whole
                // numbers.
                if (uut.Accuracy != null)
                {
                    if (uut.Accuracy.Type == AccuracyType.VerificationLevel)
                    {
                        //可能为空、NaN、整数
                        if (!double.IsNaN(uut.Accuracy.FSPercent))
                        {
                            if (uut.Accuracy.FSPercent % 1 == 0)
                            {
                                accuracyfsInfo = uut.Accuracy.FSPercent.ToString("f1");
                            }
                        }
                    }
                }
                list.Add(new NPOIValue(this.InfoSheetName, 15, 3, accuracyfsInfo));//准确度等级
                // This cell receives the whole Accuracy object, unlike the cell above, which
                // receives only its FSPercent.
                list.Add(new NPOIValue(this.InfoSheetName, 17, 3, uut.Accuracy));//允许误差
                list.Add(new NPOIValue(this.InfoSheetName, 19, 3, uut.Resolution));//分辨力
            }
            return list;
        }


        /// <summary>
        /// 被校仪器信息-送检单位信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            var uut = this.CalRecord.UUTInfo;
            // A null UUTInfo gives no customer, as GetInfo_UUTInfo_UUTBaseInfo also guards
            // against a null UUTInfo.
            var customer = uut?.CustomerObject;
            if (customer != null)
            {
                // Customer contact fields share second index 1 with the base instrument fields, on
                // odd first indexes 67 to 83, so the two blocks do not collide.
                list.Add(new NPOIValue(this.InfoSheetName, 67, 1, customer.Name));//单位
                list.Add(new NPOIValue(this.InfoSheetName, 69, 1, customer.Address));//地址
                list.Add(new NPOIValue(this.InfoSheetName, 71, 1, customer.Contacts));//联系人
                list.Add(new NPOIValue(this.InfoSheetName, 73, 1, customer.Telephone));//电话
                list.Add(new NPOIValue(this.InfoSheetName, 75, 1, customer.Website));//网址
                list.Add(new NPOIValue(this.InfoSheetName, 77, 1, customer.Fax));//传真
                list.Add(new NPOIValue(this.InfoSheetName, 79, 1, customer.Email));//邮箱
                list.Add(new NPOIValue(this.InfoSheetName, 81, 1, customer.ZipCode));//邮编
                list.Add(new NPOIValue(this.InfoSheetName, 83, 1, customer.Remark));//备注
            }
            return list;
        }
        #endregion

        #region 校准信息
        /// <summary>
        /// 校准信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(this.GetInfo_CalibrationInfo_CalibrationBaseInfo());//校准信息-校准基本信息
            list.AddRange(this.GetInfo_CalibrationInfo_ConfigInfo());//校准信息-配置信息
            list.AddRange(this.GetInfo_CalibrationInfo_CalibrationLabInfo());//校准信息-校准服务提供者信息
            list.AddRange(this.GetInfo_CalibrationInfo_NormInfo());//校准信息-随附的规范性文件信息
            list.AddRange(this.GetInfo_CalibrationInfo_CalibrationDeviceList());//校准信息-校准设备
            return list;
        }

        /// <summary>
        /// 校准信息-校准基本信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo cal = this.CalRecord.CalibrationInfo;
            TestDataBase testData = this.TestData;
            // Everything here is skipped when CalibrationInfo is null. TestData may still be null
            // and is read only with ?. for the decimal-digit cells at the end.
            if (cal != null)
            {
                // These are .NET custom format strings for the split date cells. "MM" and "dd" are
                // zero-padded, so month 3 gives "03".
                string yearString = "yyyy";
                string monthString = "MM";
                string dayString = "dd";

                list.Add(new NPOIValue(this.InfoSheetName, 3, 6, cal.RecordNo));//校准编号
                // Certificate is the inherited certificate being exported. Its number, result,
                // remark and build date are read alongside the CalibrationInfo fields.
                list.Add(new NPOIValue(this.InfoSheetName, 5, 6, Certificate.CertNo));//证书编号
                list.Add(new NPOIValue(this.InfoSheetName, 7, 6, cal.ReceivedDate));//接收日期
                list.Add(new NPOIValue(this.InfoSheetName, 9, 6, cal.CalibrationDate));//校准日期
                list.Add(new NPOIValue(this.InfoSheetName, 11, 6, cal.VerificationDate));//核验日期
                list.Add(new NPOIValue(this.InfoSheetName, 12, 6, cal.ApproveDate));//批准日期
                list.Add(new NPOIValue(this.InfoSheetName, 13, 6, cal.CalIntervalValue));//校准间隔数值
                list.Add(new NPOIValue(this.InfoSheetName, 15, 6, cal.CalIntervalDateTypeObject));//校准间隔
                list.Add(new NPOIValue(this.InfoSheetName, 17, 6, cal.WordsOfCertificate));//证书类型
                list.Add(new NPOIValue(this.InfoSheetName, 19, 6, cal.DueDate));//到期日期

                // Cells 21, 23 and 25 get either single readings or range values, depending on
                // IsEnvironmentRange. The unit cells 22, 24 and 26 are written in both cases, with
                // the humidity unit fixed to "%RH".
                if (!cal.IsEnvironmentRange)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 21, 6, cal.Temperature));//温度
                    list.Add(new NPOIValue(this.InfoSheetName, 23, 6, cal.Humidity));//湿度
                    list.Add(new NPOIValue(this.InfoSheetName, 25, 6, cal.Atmosphere));//大气压
                }
                else
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 21, 6, cal.EnvitonmentTemperatureRange));//温度
                    list.Add(new NPOIValue(this.InfoSheetName, 23, 6, cal.EnvitonmentHumidityRange));//湿度
                    list.Add(new NPOIValue(this.InfoSheetName, 25, 6, cal.EnvitonmentAtmosphereRange));//大气压
                }
                list.Add(new NPOIValue(this.InfoSheetName, 22, 6, cal.TemperatureUnit));//温度单位
                list.Add(new NPOIValue(this.InfoSheetName, 24, 6, "%RH"));//湿度单位
                list.Add(new NPOIValue(this.InfoSheetName, 26, 6, cal.AtmosphereUnit));//大气压单位
                // Cell 27 gets the conclusion text from GetCalItemSettingTxt with the flag true.
                // Cell 28 gets the description from GetConclusionDescription, which asks for the
                // same item with the flag false and falls back to localized text.
                list.Add(new NPOIValue(this.InfoSheetName, 27, 6, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true)));//证书结论
                list.Add(new NPOIValue(this.InfoSheetName, 28, 6, GetConclusionDescription()));

                list.Add(new NPOIValue(this.InfoSheetName, 29, 6, cal.Verifier));//核验员
                // A job-number cell is added only when UserHelper returns a non-empty number;
                // otherwise no entry is made for that cell. The auditor and approver below follow
                // the same rule.
                string verifierJobNumber = UserHelper.GetJobNumber(cal.Verifier);
                if (!string.IsNullOrEmpty(verifierJobNumber))
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 30, 6, verifierJobNumber));//核验员工号
                }
                list.Add(new NPOIValue(this.InfoSheetName, 31, 6, cal.Auditor));//编制员
                string auditorJobNumber = UserHelper.GetJobNumber(cal.Auditor);
                if (!string.IsNullOrEmpty(auditorJobNumber))
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 32, 6, auditorJobNumber));//编制员工号
                }
                list.Add(new NPOIValue(this.InfoSheetName, 33, 6, cal.Approver));//批准人
                string approverJobNumber = UserHelper.GetJobNumber(cal.Approver);
                if (!string.IsNullOrEmpty(approverJobNumber))
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 34, 6, approverJobNumber));//批准人工号
                }
                list.Add(new NPOIValue(this.InfoSheetName, 35, 6, cal.Remark));//备注
                list.Add(new NPOIValue(this.InfoSheetName, 37, 6, cal.InstallDate));//安装日期
                list.Add(new NPOIValue(this.InfoSheetName, 39, 6, cal.InstallPerson));//安装人员
                list.Add(new NPOIValue(this.InfoSheetName, 41, 6, Certificate.CertRemark));//MA证备注
                list.Add(new NPOIValue(this.InfoSheetName, 43, 6, Certificate.BuildDate));//生成日期

                // The location cells join value and unit into one string, choosing the reading or
                // the range with the same IsEnvironmentRange test as above. A temperature of 20
                // with unit text "℃" gives "20℃", and a humidity of 45 gives "45%RH".
                string content = string.Empty;
                if (!cal.IsEnvironmentRange)
                    content = cal.Temperature + cal.TemperatureUnit;
                else content = cal.EnvitonmentTemperatureRange + cal.TemperatureUnit;
                list.Add(new NPOIValue(this.InfoSheetName, 45, 6, content));//校准地点-校准温度值

                if (!cal.IsEnvironmentRange)
                    content = cal.Humidity + "%RH";
                else content = cal.EnvitonmentHumidityRange + "%RH";
                list.Add(new NPOIValue(this.InfoSheetName, 46, 6, content));//校准地点-校准湿度值

                if (!cal.IsEnvironmentRange)
                    content = cal.Atmosphere + cal.AtmosphereUnit;
                else content = cal.EnvitonmentAtmosphereRange + cal.AtmosphereUnit;
                list.Add(new NPOIValue(this.InfoSheetName, 47, 6, content));//校准地点-校准大气压值

                // CalibrationDate is split into separate year, month and day text cells. The due
                // date gets the same three cells only when it has a value, so a record without a
                // due date leaves cells 53 to 55 unwritten.
                list.Add(new NPOIValue(this.InfoSheetName, 49, 6, cal.CalibrationDate.ToString(yearString)));//校准日期-年
                list.Add(new NPOIValue(this.InfoSheetName, 50, 6, cal.CalibrationDate.ToString(monthString)));//校准日期-月
                list.Add(new NPOIValue(this.InfoSheetName, 51, 6, cal.CalibrationDate.ToString(dayString)));//校准日期-日
                if (cal.DueDate.HasValue)//可能为空，自行判断
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 53, 6, cal.DueDate.Value.ToString(yearString)));//到期日期-年
                    list.Add(new NPOIValue(this.InfoSheetName, 54, 6, cal.DueDate.Value.ToString(monthString)));//到期日期-月
                    list.Add(new NPOIValue(this.InfoSheetName, 55, 6, cal.DueDate.Value.ToString(dayString)));//到期日期-日
                }
                list.Add(new NPOIValue(this.InfoSheetName, 56, 6, cal.CalFee));//校准费用
                list.Add(new NPOIValue(this.InfoSheetName, 57, 6, cal.RestrictedCondition));//限制条件
                // Without TestData, these decimal-digit cells get a null value; they are still
                // added, not skipped.
                list.Add(new NPOIValue(this.InfoSheetName, 59, 6, testData?.UUTDecimalDigits));//小数位数-被检
                list.Add(new NPOIValue(this.InfoSheetName, 60, 6, testData?.ReferenceDecimalDigits));//小数位数-参考
            }
            return list;
        }

        /// <summary>
        /// Returns the configured conclusion description when one exists. When that text is null or
        /// empty, a Pass or UnPass result gets a built text instead. It joins, with no spaces, the
        /// localized qualified or unqualified word, the fixed token "#BD16#", and the localized
        /// level word. Any other result returns the empty or null text from GetCalItemSettingTxt
        /// unchanged.
        /// </summary>
        protected virtual string GetConclusionDescription()
        {
            string desc = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            if (string.IsNullOrEmpty(desc))
            {
                if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
                {
                    string qualified = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
                    string percent = "#BD16#";
                    string codeLevel = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    desc = $"{qualified}{percent}{codeLevel}";
                }
                else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
                {
                    string unqualified = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
                    string percent = "#BD16#";
                    string codeLevel = LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
                    desc = $"{unqualified}{percent}{codeLevel}";
                }
            }
            return desc;
        }

        /// <summary>
        /// 校准信息-配置信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationInfo_ConfigInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            TestDataBase testData = this.TestData;
            // Only a PressureCalibrationProfile on the current TestData produces cells. Its four
            // counts go to second index 8, on consecutive first indexes 76 to 79.
            if (testData != null)
            {
                var profile = testData.Profile as Cal2.DomainModel.Calibration.Profiles.PressureCalibrationProfile;
                if (profile != null)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 76, 8, profile.Points.Count));//配置信息-校准点数量
                    list.Add(new NPOIValue(this.InfoSheetName, 77, 8, profile.SetPointNumber));//配置信息-校验点数量
                    list.Add(new NPOIValue(this.InfoSheetName, 78, 8, profile.NegativeSetPointNumber));//配置信息-负压校验点数量
                    list.Add(new NPOIValue(this.InfoSheetName, 79, 8, profile.Cycles));//配置信息-检测次数循环
                }
            }
            return list;
        }

        /// <summary>
        /// 校准信息-校准服务提供者信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo cal = this.CalRecord.CalibrationInfo;
            CalibrationLabInfo lab = cal.LabInfo;
            // Lab details are skipped when LabInfo is null. They share second index 8 with the
            // profile counts but use odd first indexes 3 to 27, so the two blocks do not overlap.
            if (lab != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 8, lab.Name));//单位
                list.Add(new NPOIValue(this.InfoSheetName, 5, 8, lab.Address));//地址
                list.Add(new NPOIValue(this.InfoSheetName, 7, 8, lab.Contacts));//联系人
                list.Add(new NPOIValue(this.InfoSheetName, 9, 8, lab.Telephone));//电话
                list.Add(new NPOIValue(this.InfoSheetName, 11, 8, lab.ZipCode));//邮政编码
                list.Add(new NPOIValue(this.InfoSheetName, 13, 8, lab.Fax));//传真
                list.Add(new NPOIValue(this.InfoSheetName, 15, 8, lab.Website));//网址
                list.Add(new NPOIValue(this.InfoSheetName, 17, 8, lab.Email));//电子邮箱
                list.Add(new NPOIValue(this.InfoSheetName, 19, 8, lab.CalPlace));//校准地点
                list.Add(new NPOIValue(this.InfoSheetName, 21, 8, lab.GrantCertNo));//授权证书编号
                list.Add(new NPOIValue(this.InfoSheetName, 23, 8, lab.ISOCertNo));//ISO证书编号
                list.Add(new NPOIValue(this.InfoSheetName, 25, 8, lab.LabCertNo));//实验室证书编号
                list.Add(new NPOIValue(this.InfoSheetName, 27, 8, lab.Remark));//备注
            }
            return list;
        }

        /// <summary>
        /// 校准信息-随附的规范性文件信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo cal = this.CalRecord.CalibrationInfo;
            ObservableCollection<SerializableIndustryNorm> normList = cal.IndustryNormList;
            // Each norm document i fills its own second index 10 + i and reuses the same first
            // indexes 3 to 13. For example, the third entry (i = 2) lands at second index 12. A
            // null or empty list writes nothing.
            if (normList != null && normList.Count > 0)
            {
                for (int i = 0; i < normList.Count; i++)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 3, 10 + i, normList[i].Name));//规范性文件名称
                    list.Add(new NPOIValue(this.InfoSheetName, 5, 10 + i, normList[i].Code));//规范性文件代号
                    list.Add(new NPOIValue(this.InfoSheetName, 7, 10 + i, normList[i].ReleaseDate));//批准日期
                    list.Add(new NPOIValue(this.InfoSheetName, 9, 10 + i, normList[i].ImplementationDate));//实施日期
                    list.Add(new NPOIValue(this.InfoSheetName, 11, 10 + i, normList[i].Issuer));//发布部门
                    list.Add(new NPOIValue(this.InfoSheetName, 13, 10 + i, normList[i].Description));//文件描述
                }
            }
            return list;
        }

        /// <summary>
        /// 校准信息-校准设备
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo cal = this.CalRecord.CalibrationInfo;
            ObservableCollection<LabDevice> calDeviceList = cal.CalibrationDeviceList;
            // Devices use the same per-item layout as the norms, one device per second index 10 +
            // i. Their fields spread over first indexes 32 to 69, which stay clear of the norm
            // block at 3 to 13 on the same second indexes. A null or empty list writes nothing.
            if (calDeviceList != null && calDeviceList.Count > 0)
            {
                for (int i = 0; i < calDeviceList.Count; i++)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, 32, 10 + i, calDeviceList[i].DeviceName));//编号和设备名称
                    list.Add(new NPOIValue(this.InfoSheetName, 34, 10 + i, calDeviceList[i].DeviceNo));//厂家内部编号
                    list.Add(new NPOIValue(this.InfoSheetName, 36, 10 + i, calDeviceList[i].Manufacturer));//制造厂家
                    list.Add(new NPOIValue(this.InfoSheetName, 38, 10 + i, calDeviceList[i].Model));//型号
                    list.Add(new NPOIValue(this.InfoSheetName, 40, 10 + i, calDeviceList[i].CertNo));//证书编号
                    list.Add(new NPOIValue(this.InfoSheetName, 42, 10 + i, calDeviceList[i].DueDate));//有效期至
                    list.Add(new NPOIValue(this.InfoSheetName, 44, 10 + i, calDeviceList[i].ManufactureDate));//出厂日期
                    list.Add(new NPOIValue(this.InfoSheetName, 46, 10 + i, calDeviceList[i].StandardRange));//测量范围
                    list.Add(new NPOIValue(this.InfoSheetName, 48, 10 + i, calDeviceList[i].StandardAccuracy));//准确度等级
                    list.Add(new NPOIValue(this.InfoSheetName, 50, 10 + i, calDeviceList[i].PressureGauge_Uncertainty));//校准不确定度
                    list.Add(new NPOIValue(this.InfoSheetName, 52, 10 + i, calDeviceList[i].Uncertainty));//扩展不确定度
                    list.Add(new NPOIValue(this.InfoSheetName, 53, 10 + i, calDeviceList[i].ExtendUncertainty));//权重砝码质量
                    list.Add(new NPOIValue(this.InfoSheetName, 54, 10 + i, calDeviceList[i].LabDeviceNo));//实验室编号
                    list.Add(new NPOIValue(this.InfoSheetName, 55, 10 + i, calDeviceList[i].CalDate));//校准日期
                    list.Add(new NPOIValue(this.InfoSheetName, 56, 10 + i, calDeviceList[i].Remark));//备注

                    list.Add(new NPOIValue(this.InfoSheetName, 58, 10 + i, calDeviceList[i].Multimeter_Range));//多功能表-测量范围
                    list.Add(new NPOIValue(this.InfoSheetName, 59, 10 + i, calDeviceList[i].Multimeter_Accuracy));//多功能表-准确度等级
                    list.Add(new NPOIValue(this.InfoSheetName, 60, 10 + i, calDeviceList[i].Multimeter_CorrectionStr));//多功能表-修正值

                    list.Add(new NPOIValue(this.InfoSheetName, 62, 10 + i, calDeviceList[i].PressureController_Range));//压力控制器-量程
                    list.Add(new NPOIValue(this.InfoSheetName, 63, 10 + i, calDeviceList[i].PressureController_ControlVolatility));//压力控制器-控制波动
                    list.Add(new NPOIValue(this.InfoSheetName, 64, 10 + i, calDeviceList[i].PressureController_Other));//压力控制器-其他

                    list.Add(new NPOIValue(this.InfoSheetName, 65, 10 + i, calDeviceList[i].TraceabilityInstitution));//社会公用计量标准-溯源机构
                    list.Add(new NPOIValue(this.InfoSheetName, 66, 10 + i, calDeviceList[i].TraceabilityStandard));//社会公用计量标准-溯源标准

                    list.Add(new NPOIValue(this.InfoSheetName, 67, 10 + i, calDeviceList[i].STDTraceabilityInstitution));//社会公共计量标准的溯源机构
                    list.Add(new NPOIValue(this.InfoSheetName, 68, 10 + i, calDeviceList[i].STDTraceabilityStandard));//社会公共计量标准的溯源标准
                    list.Add(new NPOIValue(this.InfoSheetName, 69, 10 + i, calDeviceList[i].SocialPubSTDCertNo));//社会公共计量标准证书编号
                }
            }
            return list;
        }
        #endregion

        #region 校准结果信息
        /// <summary>
        /// 校准结果信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            TestDataBase testData = this.TestData;
            // Both cells are written only when TestData exists, although neither value is read
            // from it. The business type name comes from Certificate and the no-pass content from
            // CalibrationInfo.
            if (testData != null)
            {
                list.Add(new NPOIValue(this.InfoSheetName, 3, 20, this.Certificate.BusinessType.TypeName));//证书类型
                list.Add(new NPOIValue(this.InfoSheetName, 32, 19, CalRecord.CalibrationInfo.GetExpotNoPassContent()));//证书结论
            }
            return list;
        }

        /// <summary>
        /// 校准结果大量数据信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            // Returns an empty list here; derived exporters override it to add bulk result cells.
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }

        #endregion

        #region 测量标准信息
        /// <summary>
        /// 测量标准信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_MeasurementStandardInfo()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            CalibrationInfo cal = this.CalRecord.CalibrationInfo;
            ObservableCollection<MeasurementStandardInfo> standardList = cal.MeasurementStandarList;
            if (standardList != null && standardList.Count > 0)
            {
                // Each standard i uses second index 10 + i, with first indexes starting at 76,
                // past the device block. The offsets are not contiguous. For example, standard i =
                // 1 puts its name at (76, 11), its certificate number at (79, 11) and its remark
                // at (107, 11).
                int colIndex = 76;
                int rowIndex = 10;
                for (int i = 0; i < standardList.Count; i++)
                {
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex, rowIndex + i, standardList[i].Name));//测量标准名称
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 1, rowIndex + i, standardList[i].EnName));//英文名称
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 3, rowIndex + i, standardList[i].CertNo));//证书编号
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 4, rowIndex + i, standardList[i].CertNoP));//证书编号-前
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 6, rowIndex + i, standardList[i].SN));//测量标准序列号
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 8, rowIndex + i, standardList[i].State));//状态
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 10, rowIndex + i, standardList[i].Range));//测量范围
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 12, rowIndex + i, standardList[i].Accuracy));//准确度等级
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 14, rowIndex + i, standardList[i].AssessUnit));//检定单位
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 15, rowIndex + i, standardList[i].BeAssessUnit));//被检单位
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 17, rowIndex + i, standardList[i].ApprovalAuthority));//批准机构
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 19, rowIndex + i, standardList[i].ProfessionalField));//专业领域
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 21, rowIndex + i, standardList[i].PersonInCharge));//管理负责人
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 23, rowIndex + i, standardList[i].MaintainDepartment));//保管部门
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 25, rowIndex + i, standardList[i].DueDate));//有效期
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 26, rowIndex + i, standardList[i].DueDateP));//有效期-前
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 28, rowIndex + i, standardList[i].IssueDate));//发证日期
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 29, rowIndex + i, standardList[i].IssueDateP));//发证日期-前
                    list.Add(new NPOIValue(this.InfoSheetName, colIndex + 31, rowIndex + i, standardList[i].Remark));//备注
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 获取检测数据1
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData1()
        {
            // The Data1 hooks always receive AsFoundData on the Data1 sheet, even when AsFoundData
            // is null; the hooks then get a null argument.
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(this.GetData1_TestItemInfo());
            list.AddRange(this.GetData1_TestDataInfo());
            return list;
        }

        /// <summary>
        /// 获取检测数据1-基本信息明细信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            return this.GetData_TestItemInfo(this.CalRecord.AsFoundData, this.Data1SheetName);
        }

        /// <summary>
        /// 获取检测数据1-原始明细数据
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData1_TestDataInfo()
        {
            return this.GetData_TestDataInfo(this.CalRecord.AsFoundData, this.Data1SheetName);
        }

        /// <summary>
        /// 获取检测数据2
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData2()
        {
            List<NPOIValue> list = new List<NPOIValue>();
            list.AddRange(this.GetData2_TestItemInfo());
            list.AddRange(this.GetData2_TestDataInfo());
            return list;
        }

        /// <summary>
        /// 获取检测数据2-基本信息明细信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData2_TestItemInfo()
        {
            // Without as-found data, the as-left data goes onto the Data1 sheet. With both
            // present, each set gets its own sheet. In the first case GetData1 has already called
            // the hooks with a null AsFoundData for the same sheet, so overrides must handle a
            // null argument.
            if (this.CalRecord.AsFoundData == null)
            {
                //不存在AsFoundData，则拿AsLeftData，放在第一个sheet
                return this.GetData_TestItemInfo(this.CalRecord.AsLeftData, this.Data1SheetName);
            }
            else
            {
                //否则单独一个Sheet
                return this.GetData_TestItemInfo(this.CalRecord.AsLeftData, this.Data2SheetName);
            }
        }

        /// <summary>
        /// 获取检测数据2-原始明细数据
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetData2_TestDataInfo()
        {
            // This uses the same sheet choice as GetData2_TestItemInfo, applied to the detailed
            // data. The two must stay in step, or the item info and the detail data land on
            // different sheets.
            if (this.CalRecord.AsFoundData == null)
            {
                //不存在AsFoundData，则拿AsLeftData，放在第一个sheet
                return this.GetData_TestDataInfo(this.CalRecord.AsLeftData, this.Data1SheetName);
            }
            else
            {
                //否则单独一个Sheet
                return this.GetData_TestDataInfo(this.CalRecord.AsLeftData, this.Data2SheetName);
            }
        }

        /// <summary>
        /// 获取检测数据-基本信息明细信息
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            // Empty hook in which a derived exporter writes per-item summary cells for the given
            // data set onto sheetName. testDataBase may be null, as shown in GetData1.
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }


        /// <summary>
        /// 获取检测数据-原始明细数据
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            // Empty hook for the detailed readings, with the same null and sheet rules as
            // GetData_TestItemInfo.
            List<NPOIValue> list = new List<NPOIValue>();
            return list;
        }

        #region 防伪SHEET

        /// <summary>
        /// 防伪-被校仪器信息-指标信息
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
        {
            // The base cover-hide cells come first; pressure range and accuracy cells are appended
            // only for a PressureGaugeInfo. The four range cells are written only when a range
            // exists.
            List<NPOIValue> list = base.GetCoverInfo_UUTInfo_UUTIndexInfo();

            var uut = this.CalRecord.UUTInfo as PressureGaugeInfo;
            if (uut != null)
            {
                if (uut.Range != null)
                {
                    list.Add(new NPOIValue(this.CoverHideSheetName, 5, 3, uut.Range));//量程
                    list.Add(new NPOIValue(this.CoverHideSheetName, 7, 3, uut.Range.Down.P));//量程下限
                    list.Add(new NPOIValue(this.CoverHideSheetName, 9, 3, uut.Range.Up.P));//量程上限
                    list.Add(new NPOIValue(this.CoverHideSheetName, 11, 3, uut.Range.Unit));//量程单位
                }
                // Accuracy may be null here, as in GetInfo_UUTInfo_UUTIndexInfo.
                list.Add(new NPOIValue(this.CoverHideSheetName, 13, 3, uut.Accuracy?.FSPercent));//准确度等级
                // Both accuracy cells become null when Accuracy is null. This one holds the
                // accuracy's string form rather than the object.
                list.Add(new NPOIValue(this.CoverHideSheetName, 15, 3, uut.Accuracy?.ToString()));//允许误差
            }
            return list;
        }

        /// <summary>
        /// 防伪-校准信息-结论描述
        /// </summary>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
        {
            List<NPOIValue> list = new List<NPOIValue>();

            // Cell (59, 13) is always added, and it holds an empty string when the record has no
            // TestData.
            string returnStr = string.Empty;
            if (this.CalRecord.TestData != null)
            {
                // These two device types get a plain pass or fail word. All others get a grant or
                // not-grant text formatted with the accuracy, which is blank when UUTInfo is not a
                // PressureGaugeInfo or has no Accuracy.
                if (this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER
                    || this.CalRecord.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)//标准压力计、气压计
                {
                    // Any result other than Pass, not just UnPass, gets the fail word.
                    if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                    {
                        returnStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
                    }
                    else
                    {
                        returnStr = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
                    }
                }
                else
                {
                    // Pass uses the grant text and any other result the not-grant text. Each is a
                    // localized format string that receives the accuracy text as its {0} argument.
                    if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
                    {
                        returnStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_GRANT"), (this.CalRecord.UUTInfo as PressureGaugeInfo)?.Accuracy?.ToString());
                    }
                    else
                    {
                        returnStr = string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USERTEMPLATECENTER_NOT_GRANT"), (this.CalRecord.UUTInfo as PressureGaugeInfo)?.Accuracy?.ToString());
                    }
                }
            }

            list.Add(new NPOIValue(this.CoverHideSheetName, 59, 13, returnStr));//校准结论

            return list;
        }

        #endregion

        #endregion

        #region SheetName

        /// <summary>
        /// 所有的sheet名
        /// </summary>
        public override List<string> AllSheetNames
        {
            get
            {
                // The full list is the base sheets followed by the 14 JJG keys and the 4 ADT keys.
                // GetDeletingTemplateSheetNames here filters only this list, so a template sheet
                // key must appear in it to be deleted.
                List<string> listSheetNames = base.AllSheetNames;
                listSheetNames.AddRange(this.AllSheetNames_JJG);
                listSheetNames.AddRange(this.AllSheetNames_ADT);
                return listSheetNames;
            }
        }

        /// <summary>
        /// 所有的CSJZS、CSJL的sheet名
        /// </summary>
        public List<string> AllSheetNames_JJG
        {
            get
            {
                // A new list is built on every read, so a caller that adds to it does not affect
                // later reads.
                List<string> list = new List<string>()
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_CERTIFICATE_BLANK,
                    SHEETNAME_SELVENO_NOTICE_BLANK,
                    SHEETNAME_SELVENO_RECORD,
                    SHEETNAME_SELVENO_RECORD_ONE,
                    SHEETNAME_SELVENO_RECORD_TWO,
                    SHEETNAME_SELVENO_RECORD_THREE,
                    SHEETNAME_SELVENO_RECORD_AFAL,
                    SHEETNAME_SELVENO_RECORD_AFAL_ONE,
                    SHEETNAME_SELVENO_RECORD_AFAL_TWO,
                    SHEETNAME_SELVENO_RECORD_AFAL_THREE,
                    SHEETNAME_SELVENO_RECORD_X,
                    SHEETNAME_SELVENO_RECORD_ALTITUDE_CORRECTION
                };
                return list;
            }
        }

        /// <summary>
        /// 所有的ADT_CERTIFICATE（带原始数据）、ADT_CERTIFICATE、ADT_CERTIFICATE_AFAL、ADT_CERTIFICATE_AFAL_BLANK的sheet名
        /// </summary>
        public List<string> AllSheetNames_ADT
        {
            get
            {
                List<string> list = new List<string>()
                {
                   SHEETNAME_ADT_CERTIFICATE,
                    SHEETNAME_ADT_CERTIFICATE_AFAL,
                    SHEETNAME_ADT_CERTIFICATE_BLANK,
                    SHEETNAME_ADT_CERTIFICATE_AFAL_BLANK
                };
                return list;
            }
        }

        /// <summary>
        /// 获取最终剩余的sheets
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
            // Returns the single sheet to keep when a case matches. Three cases fall through to
            // the base result at the end: a null info or record, a JJG export type other than
            // certificate or record, and a JJG as-found-and-as-left record whose cycle count is
            // not 1, 2 or 3.
            if (info != null && info.Record != null)
            {
                if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)//非ADT，则移除多余sheets
                {
                    // Cycles is null when TestData or its Profile is missing, and null matches no
                    // case in the switches below.
                    int? cycles = info.Record.TestData?.Profile?.Cycles;

                    // Certificate exports choose by the overall calibration result: Pass keeps the
                    // certificate sheet, and any other status keeps the notice sheet.
                    if (info.ExportType.ID == SheetType.Certificate.ID)//压力校准证书
                    {
                        //判断是否合格
                        if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
                            return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
                        return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
                    }
                    else if (info.ExportType.ID == SheetType.Record.ID)//压力校准记录
                    {
                        if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)//原始和检后
                        {
                            // These ten device types always use the single AFAL sheet, whatever
                            // the cycle count. The same ten types are tested again in the else
                            // branch, so changing one list without the other makes the two record
                            // paths treat a type differently.
                            if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES//气压计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR//智能真空压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER//微压计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER//标准压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS//绝压表
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR//精密压力表（压力真空表、绝压压力计）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER//精密压力表（正负压智能压力表）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER//精密大气压力计（圆图式）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER//精密大气压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)//气压计
                                return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);

                            // Other device types choose by cycle count. When nothing matches, the
                            // switch ends, control leaves the if chain and reaches the base call
                            // at the end of the method. For example, cycles = 4 here returns the
                            // base result.
                            switch (cycles)
                            {
                                case 1:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_ONE);
                                case 2:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_TWO);
                                case 3:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL_THREE);
                            }
                        }
                        else
                        {
                            if (info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES//气压计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR//智能真空压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_CONTROLLER//微压计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_SPHYGMOMANOMETER//标准压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_IPCONVERTERS//绝压表
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR//精密压力表（压力真空表、绝压压力计）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATORS_WITH_FLOWMETER//精密压力表（正负压智能压力表）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ANEROID_BAROMETER//精密大气压力计（圆图式）
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_DIGITAL_BAROMETER//精密大气压力计
                            || info.Record.UUTInfo.UUTType.UUTTypeID == UUTTypeConstant.P_ATMOSPHERIC_PRESSURE_SENSOR)//气压计
                                return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);

                            // Unlike the AFAL branch, a count other than 1 to 3, or null, falls
                            // through to the X sheet; for example, cycles = 5 keeps RECORD_X.
                            switch (cycles)
                            {
                                case 1:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_ONE);
                                case 2:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_TWO);
                                case 3:
                                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_THREE);
                            }
                            return this.ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_X);
                        }
                    }
                }
                else
                {
                    // Outside JJG, only the two ADT certificate sheets can be chosen, chosen
                    // solely by test-data type.
                    if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)//原始和检后
                        return this.ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL);
                    return this.ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
                }
            }
            //所有配置的sheets都要保留
            return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// 获取要删掉的sheets
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // The kept sheets come from GetRemainingTemplateSheetNames, so both methods decide
            // from the same record and export type.
            List<string> remainingSheeNames = GetRemainingTemplateSheetNames(info);
            if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)//非ADT，则移除多余sheets
            {
                // Under JJG, ADT sheets are left out of the delete list, so only JJG sheets that
                // were not kept get deleted. isJJG keeps the names without their "_T" variants.
                return this.ConvertLanguageResourceToSheetName(
                    this.AllSheetNames.Where(t => !this.AllSheetNames_ADT.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(),
                    isJJG: true);
            }
            else
            {
                // Outside JJG, the JJG keys are dropped instead. The delete candidates are then
                // the base sheets and the ADT keys that are not in the kept list.
                return this.ConvertLanguageResourceToSheetName(
                    this.AllSheetNames.Where(t => !this.AllSheetNames_JJG.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(),
                    isJJG: true);
            }
        }

        #endregion

        #region CoverSheet

        /// <summary>
        /// 获取结果单元格信息
        /// </summary>
        /// <param name="isAsLeft"></param>
        /// <returns></returns>
        protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
        {
            // Appends one overall-result cell, made from the selected data set's TestResult text,
            // after the base cover result cells. When GetTestData returns null for the requested
            // side, only the base cells are returned.
            List<NPOIValue> list = base.GetCoverResultInfo(isAsLeft);
            TestDataBase testData = this.GetTestData(isAsLeft);
            if (testData != null)
                list.AddRange(this.GetCoverParamResult(CoverResultItem.RESULT, testData.TestResult.ToString(), isAsLeft, null));//综合判定
            return list;
        }

        #endregion
    }
}
