/*
 * Builds the list of cell values that fill a process-temperature certificate workbook from the
 * current calibration record, and chooses which template sheets to keep or delete. GetNPOIData
 * starts from the base class's values and then appends the info sheet values, the as-found data
 * sheet values and the as-left data sheet values, in that order. Each NPOIValue carries a sheet
 * name, two numeric coordinates and a value; every section reads the shared CalRecord, Certificate
 * and TestData state from the base class. The sheet-selection overrides branch on the record's
 * industry standard type, its export type and whether it holds both as-found and as-left data.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.SpreadSheet.CertificateTemplate;
using Cal2.Wpf.Business.Helper;
using Cal2.Wpf.ModuleBase.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Selbera.Domain;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Business.ExportData
{
    /// <summary>
    /// Export provider for process records; its virtual section methods return values at fixed
    /// coordinates, and empty hooks let derived classes add test data without changing the info
    /// layout.
    /// </summary>
    public class Pro_ExportDataBase : ExportDataBase
    {
        #region SheetName
        /// <summary>
        /// The sheet constants are language resource keys, not literal sheet names; they are always
        /// passed through ConvertLanguageResourceToSheetName before being returned to callers.
        /// </summary>
        public const string SHEETNAME_SELVENO_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_SELVENO_CERTIFICATE";
        public const string SHEETNAME_SELVENO_NOTICE = "LANG_TEMPLATES_SHEETNAME_SELVENO_NOTICE";
        public const string SHEETNAME_SELVENO_RECORD = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD";
        public const string SHEETNAME_SELVENO_RECORD_AFAL = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL";

        /// <summary>
        /// Display variants of the record sheets; they belong to the JJG group and are only ever
        /// offered for deletion, because no branch of GetRemainingTemplateSheetNames keeps them.
        /// </summary>
        public const string SHEETNAME_SELVENO_RECORD_DISPLAY = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_WITH_DISPLAY";
        public const string SHEETNAME_SELVENO_RECORD_AFAL_DISPLAY = "LANG_TEMPLATES_SHEETNAME_SELVENO_RECORD_AFAL_WITH_DISPLAY";
        public const string SHEETNAME_ADT_CERTIFICATE = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE";
        public const string SHEETNAME_ADT_CERTIFICATE_AFAL = "LANG_TEMPLATES_SHEETNAME_ADT_CERTIFICATE_AFAL";

		/// <summary>
		/// Tags this provider for the temperature process export type, which is how the export code
		/// tells it apart from other ExportDataBase subclasses.
		/// </summary>
		public override ExportDataType DataType => ExportDataType.TemperatureProcess;

		/// <summary>
		/// Every value built by the GetInfo family targets this sheet, so overriding the name moves
		/// all info cells together.
		/// </summary>
		public override string InfoSheetName
        {
            get
            {
                return "BaseInfo";
            }
        }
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
		public override string InitialSheetName
		{
			get
			{
				return "Initial";
			}
		}
		#endregion



		#region Functions_GetNPOI

		/// <summary>
		/// The base values come first and the sections of this class follow in a fixed order: info,
		/// as-found data, then as-left data.
		/// </summary>
		public override List<NPOIValue> GetNPOIData(Certificate certificate)
        {
            // Starts from the base list and appends to it, so values the base class builds are
            // kept rather than replaced.
            List<NPOIValue> npoiValue = base.GetNPOIData(certificate);
            npoiValue.AddRange(GetInfo());
            npoiValue.AddRange(GetData1());
            npoiValue.AddRange(GetData2());

            return npoiValue;
        }


        #region 1. 基础信息
        /// <summary>
        /// Gathers UUT, calibration, result info and result data in that order; each sub-method
        /// builds its own list, so a section that finds no data simply adds nothing.
        /// </summary>
        public virtual List<NPOIValue> GetInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            npoiInfo.AddRange(GetInfo_UUTInfo());
            npoiInfo.AddRange(GetInfo_CalibrationInfo());
            npoiInfo.AddRange(GetInfo_CalibrationResultInfo());
            npoiInfo.AddRange(GetInfo_CalibrationResultData());

            return npoiInfo;
        }

        #region 1.1 UUTInfo

        /// <summary>
        /// UUT Info
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_UUTInfo()
        {
            // Base info, gauge index info and customer info use different coordinate ranges, so
            // they can be merged without overlapping cells.
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            npoiInfo.AddRange(GetInfo_UUTInfo_UUTBaseInfo());
            npoiInfo.AddRange(GetInfo_UUTInfo_UUTIndexInfo());
            npoiInfo.AddRange(GetInfo_UUTInfo_CustomerInfo());
            return npoiInfo;
        }
        /// <summary>
        /// UUT基础信息
        /// </summary>
        /// <returns></returns>
        public virtual List<NPOIValue> GetInfo_UUTInfo_UUTBaseInfo()
        {
			List<NPOIValue> npoiInfo = new List<NPOIValue>();
            // Without UUT info the whole block is skipped and the list comes back empty rather
            // than with blank cells.
            UUTBaseInfo uutBaseInfo = CalRecord.UUTInfo;
            if (uutBaseInfo != null)
            {
                npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 1, uutBaseInfo.UUTType));// B.仪器类型
				// A missing category falls back to the localized default category text, so this
				// cell is filled even when no category was chosen.
				npoiInfo.Add(new NPOIValue(InfoSheetName, 4, 1, uutBaseInfo.Catagory == null ? LanguageHelper.Instance.GetString("LANG_UUTCATEGORIES_DEFAULT") : uutBaseInfo.Catagory.Name));// B.仪器类别
                npoiInfo.Add(new NPOIValue(InfoSheetName, 5, 1, uutBaseInfo.UUTName));// B.仪器名称
                npoiInfo.Add(new NPOIValue(InfoSheetName, 7, 1, uutBaseInfo.Model));// B.型号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 9, 1, uutBaseInfo.FactoryNo));// B.出厂编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 11, 1, uutBaseInfo.SampleNo));// B.送检编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 13, 1, uutBaseInfo.ConsignationNo));// B.委托编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 15, 1, uutBaseInfo.Manufacturer));// B.制造厂商
                npoiInfo.Add(new NPOIValue(InfoSheetName, 17, 1, uutBaseInfo.ManufactureDate));// B.出厂日期
                npoiInfo.Add(new NPOIValue(InfoSheetName, 19, 1, uutBaseInfo.Customer));// B.送检单位
                npoiInfo.Add(new NPOIValue(InfoSheetName, 21, 1, uutBaseInfo.ReserveNoOne));// B.预留字段编号一
                npoiInfo.Add(new NPOIValue(InfoSheetName, 23, 1, uutBaseInfo.ReserveNoTwo));// B.预留字段编号二
                npoiInfo.Add(new NPOIValue(InfoSheetName, 25, 1, uutBaseInfo.InstallLocation));// B.安装位置
                npoiInfo.Add(new NPOIValue(InfoSheetName, 27, 1, uutBaseInfo.Remark));// B.备注
				npoiInfo.Add(new NPOIValue(InfoSheetName, 29, 1, uutBaseInfo.Uncertainty));// B.不确定度
				npoiInfo.Add(new NPOIValue(InfoSheetName, 31, 1, uutBaseInfo.EUncertainty));// B.扩展不确定度
				npoiInfo.Add(new NPOIValue(InfoSheetName, 33, 1, uutBaseInfo.InstallMode));// B.安装方式
				npoiInfo.Add(new NPOIValue(InfoSheetName, 35, 1, uutBaseInfo.ConnectionType));// B.接线类型
				npoiInfo.Add(new NPOIValue(InfoSheetName, 37, 1, uutBaseInfo.OtherInformation));// B.其他附属信息
				npoiInfo.Add(new NPOIValue(InfoSheetName, 41, 1, uutBaseInfo.DUTNo));// B.DUT编号
            }
            return npoiInfo;
        }

        public virtual List<NPOIValue> GetInfo_UUTInfo_UUTIndexInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            // Only gauge-type UUT info carries these fields; for any other UUTBaseInfo subtype the
            // cast yields null and no index cells are written.
            Pro_GaugeInfoBase gaugeInfo = CalRecord.UUTInfo as Pro_GaugeInfoBase;
            if (gaugeInfo != null)
            {
                npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 3, gaugeInfo.ServiceCondition.Description));// E.仪器类别
                npoiInfo.Add(new NPOIValue(InfoSheetName, 5, 3, gaugeInfo.FullScaleAccuracy));// E.量程精度
                npoiInfo.Add(new NPOIValue(InfoSheetName, 7, 3, gaugeInfo.Resolution));// E.分辨率
                npoiInfo.Add(new NPOIValue(InfoSheetName, 9, 3, gaugeInfo.InputSignalLRV));// E.输入信号下限
                npoiInfo.Add(new NPOIValue(InfoSheetName, 11, 3, gaugeInfo.InputSignalURV));// E.输入信号上限
                // An unknown input unit leaves this cell empty instead of writing the display text
                // of the unknown unit.
                if (gaugeInfo.InputSignalUnit != Unit.unknown)
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 13, 3, gaugeInfo.InputSignalUnit.Display));// E.输入信号单位
                npoiInfo.Add(new NPOIValue(InfoSheetName, 15, 3, gaugeInfo.InputSignalString));// E.输入信号显示
                // The four output signal cells are written as a group only when an output unit is
                // set; the transfer function below is written either way.
                if (gaugeInfo.OutputSignalUnit != null)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 17, 3, gaugeInfo.OutputSignalLRV));// E.输出信号下限
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 19, 3, gaugeInfo.OutputSignalURV));// E.输出信号上限
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 21, 3, gaugeInfo.OutputSignalString));// E.输出信号量程
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 23, 3, gaugeInfo.OutputSignalUnit.Name));// E.输出信号单位
                }
                npoiInfo.Add(new NPOIValue(InfoSheetName, 25, 3, gaugeInfo.TransferFunction));// E.输出方式
            }

            return npoiInfo;
        }

        public virtual List<NPOIValue> GetInfo_UUTInfo_CustomerInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            UUTBaseInfo uutBaseInfo = CalRecord.UUTInfo;
            // Customer cells depend on the attached customer object; when it is null none of the
            // nine cells are written.
            Customer customerInfo = uutBaseInfo.CustomerObject;
            if (customerInfo != null)
            {

                npoiInfo.Add(new NPOIValue(InfoSheetName, 67, 1, customerInfo.Name));// K.单位名称
                npoiInfo.Add(new NPOIValue(InfoSheetName, 69, 1, customerInfo.Address));// K.单位地址
                npoiInfo.Add(new NPOIValue(InfoSheetName, 71, 1, customerInfo.Contacts));// K.联系人
                npoiInfo.Add(new NPOIValue(InfoSheetName, 73, 1, customerInfo.Telephone));// K.联系电话
                npoiInfo.Add(new NPOIValue(InfoSheetName, 75, 1, customerInfo.Website));// K.网址
                npoiInfo.Add(new NPOIValue(InfoSheetName, 77, 1, customerInfo.Fax));// K.传真
                npoiInfo.Add(new NPOIValue(InfoSheetName, 79, 1, customerInfo.Email));// K.电子邮箱
                npoiInfo.Add(new NPOIValue(InfoSheetName, 81, 1, customerInfo.ZipCode));// K.邮编
                npoiInfo.Add(new NPOIValue(InfoSheetName, 83, 1, customerInfo.Remark));// K.客户备注
            }

            return npoiInfo;
        }

        #endregion

        #region 1.2 CalibrationInfo

        /// <summary>
        /// Calibration Info
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo()
        {
            // Base info, lab info, norms, calibration devices and measurement standards each
            // occupy their own coordinate band on the info sheet.
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            npoiInfo.AddRange(GetInfo_CalibrationInfo_CalibrationBaseInfo());
            npoiInfo.AddRange(GetInfo_CalibrationInfo_CalibrationLabInfo());
            npoiInfo.AddRange(GetInfo_CalibrationInfo_NormInfo());
            npoiInfo.AddRange(GetInfo_CalibrationInfo_CalibrationDeviceList());
            npoiInfo.AddRange(GetInfo_MeasurementStandardInfo());
            return npoiInfo;
        }
        /// <summary>
        /// CalibrationInfo 基础信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationBaseInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            // Everything below is gated on calibration info, including the environment, date
            // breakdown and as-found digit cells.
            CalibrationInfo calInfo = CalRecord.CalibrationInfo;
            if (calInfo != null)
            {

                npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 6, calInfo.RecordNo));// F.记录编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 5, 6, Certificate.CertNo));// F.证书编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 7, 6, calInfo.ReceivedDate));// F.收表日期 
                npoiInfo.Add(new NPOIValue(InfoSheetName, 9, 6, calInfo.CalibrationDate));// F.校准日期
                npoiInfo.Add(new NPOIValue(InfoSheetName, 11, 6, calInfo.VerificationDate));// F.核验日期
                npoiInfo.Add(new NPOIValue(InfoSheetName, 12, 6, calInfo.ApproveDate));// F.批准日期
                npoiInfo.Add(new NPOIValue(InfoSheetName, 13, 6, calInfo.CalIntervalValue));// F.校准间隔
                npoiInfo.Add(new NPOIValue(InfoSheetName, 15, 6, calInfo.CalIntervalDateTypeObject));// F.校准间隔周期类型
                npoiInfo.Add(new NPOIValue(InfoSheetName, 17, 6, calInfo.WordsOfCertificate));// F.证书字号\工作簿号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 19, 6, calInfo.DueDate));// F.证书截止有效期
                // Both branches write to the same three cells, so a record shows either single
                // environment readings or ranges, never both.
                if (!calInfo.IsEnvironmentRange)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 21, 6, calInfo.Temperature));// F.环境条件温度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 23, 6, calInfo.Humidity));// F.环境条件湿度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 25, 6, calInfo.Atmosphere));// F.环境条件大气压
                }
                else
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 21, 6, calInfo.EnvitonmentTemperatureRange));// F.环境条件温度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 23, 6, calInfo.EnvitonmentHumidityRange));// F.环境条件湿度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 25, 6, calInfo.EnvitonmentAtmosphereRange));// F.环境条件大气压
                }
                // The unit cells sit one step after each environment value and are written
                // whatever IsEnvironmentRange is; humidity always uses the fixed %RH unit.
                npoiInfo.Add(new NPOIValue(InfoSheetName, 22, 6, calInfo.TemperatureUnit));// F.温度单位
                npoiInfo.Add(new NPOIValue(InfoSheetName, 24, 6, "%RH"));// F.湿度单位
                npoiInfo.Add(new NPOIValue(InfoSheetName, 26, 6, calInfo.AtmosphereUnit));// F.大气压单位   
				// The conclusion and its description both come from the calibration item settings
				// keyed by "Conclusion", differing only in the boolean flag passed.
				npoiInfo.Add(new NPOIValue(InfoSheetName, 27, 6, GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", true)));// F.检测结论
                npoiInfo.Add(new NPOIValue(InfoSheetName, 28, 6, GetConclusionDescription()));// F.检测结论描述

                npoiInfo.Add(new NPOIValue(InfoSheetName, 29, 6, calInfo.Verifier));// F.核验员
                npoiInfo.Add(new NPOIValue(InfoSheetName, 31, 6, calInfo.Auditor));// F.审核员
                npoiInfo.Add(new NPOIValue(InfoSheetName, 33, 6, calInfo.Approver));// F.批准人
                npoiInfo.Add(new NPOIValue(InfoSheetName, 35, 6, calInfo.Remark));// F.备注
                npoiInfo.Add(new NPOIValue(InfoSheetName, 37, 6, calInfo.InstallDate));// F.装机日期
                npoiInfo.Add(new NPOIValue(InfoSheetName, 39, 6, calInfo.InstallPerson));// F.装机人
                npoiInfo.Add(new NPOIValue(InfoSheetName, 41, 6, Certificate.CertRemark));// F.证书备注
                npoiInfo.Add(new NPOIValue(InfoSheetName, 43, 6, Certificate.BuildDate));// F.证书格式化日期

                // The same variable is reused for the three formatted condition strings, each
                // being rebuilt before it is written.
                string conditionStr = string.Empty;
                // For example a temperature of 20 with unit "℃" gives "20℃"; in range mode a null
                // range contributes nothing through ?.ToString(), leaving only the unit.
                if (!calInfo.IsEnvironmentRange)
                    conditionStr = calInfo.Temperature + calInfo.TemperatureUnit;// 通常
                else
                    conditionStr = calInfo.EnvitonmentTemperatureRange?.ToString() + calInfo.TemperatureUnit;// 区间
                // Formatted environment strings go to 45–47, separate from the raw values at
                // 21–25, so the template can use either form.
                npoiInfo.Add(new NPOIValue(InfoSheetName, 45, 6, conditionStr));// 证书格式化环境条件温度

                if (!calInfo.IsEnvironmentRange)
                    conditionStr = calInfo.Humidity + "%RH";// 通常
                else
                    conditionStr = calInfo.EnvitonmentHumidityRange?.ToString() + "%RH";// 区间
                npoiInfo.Add(new NPOIValue(InfoSheetName, 46, 6, conditionStr));// 证书格式化环境条件湿度

                if (!calInfo.IsEnvironmentRange)
                    conditionStr = calInfo.Atmosphere + calInfo.AtmosphereUnit;// 通常
                else
                    conditionStr = calInfo.EnvitonmentAtmosphereRange?.ToString() + calInfo.AtmosphereUnit;// 区间
                npoiInfo.Add(new NPOIValue(InfoSheetName, 47, 6, conditionStr));// 证书格式化环境条件大气压

                // CalibrationDate is read without a null check, so its year, month and day are
                // always written when calibration info exists.
                npoiInfo.Add(new NPOIValue(InfoSheetName, 49, 6, calInfo.CalibrationDate.Year));// F.校准日期.年
                npoiInfo.Add(new NPOIValue(InfoSheetName, 50, 6, calInfo.CalibrationDate.Month));// F.校准日期.月
                npoiInfo.Add(new NPOIValue(InfoSheetName, 51, 6, calInfo.CalibrationDate.Day));// F.校准日期.日

                // DueDate is nullable; when it has no value the three split date cells are
                // skipped, while the cell at 19 still receives the raw DueDate.
                if (calInfo.DueDate != null)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 53, 6, calInfo.DueDate.Value.Year));// F.校准截止日期.年
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 54, 6, calInfo.DueDate.Value.Month));// F.校准截止日期.月
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 55, 6, calInfo.DueDate.Value.Day));// F.校准截止日期.日
                }
                npoiInfo.Add(new NPOIValue(InfoSheetName, 56, 6, calInfo.CalFee));// F.校准费用
                npoiInfo.Add(new NPOIValue(InfoSheetName, 57, 6, calInfo.RestrictedCondition));// F.使用限制条件
                // Display digit counts come from the as-found data only, and are omitted when the
                // record has no as-found data.
                if (CalRecord.AsFoundData != null)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 59, 6, CalRecord.AsFoundData.UUTDecimalDigits));// F.AF.DUT显示位数
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 60, 6, CalRecord.AsFoundData.ReferenceDecimalDigits));// F.AF.STD显示位数
                }
            }
            return npoiInfo;
        }
        /// <summary>
        /// Prefers configured conclusion text; only when that text is null or empty does it build a
        /// localized fallback from the certificate result.
        /// </summary>
        protected virtual string GetConclusionDescription()
        {
			// The false flag asks for the descriptive variant of the "Conclusion" setting, unlike
			// the true flag used for the conclusion cell itself.
			string strResult = GetCalItemSettingTxt(Certificate.CertResult, "Conclusion", false);
            // Statuses other than Pass and UnPass leave the setting's null or empty text as the
            // result, so the description cell gets no fallback.
            if (string.IsNullOrEmpty(strResult))
            {
				string strTemp = string.Empty;
				// The fallback joins the qualified or unqualified text, the literal "#BD6#" marker
				// and the localized level text, in that order.
				if (Certificate.CertResult == CalibrationRecordTestItemStatus.Pass)
				{
					strTemp = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_QUALIFIED_S");
					strResult = strTemp + "#BD6#" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
				}
				else if (Certificate.CertResult == CalibrationRecordTestItemStatus.UnPass)
				{
					strTemp = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNQUALIFIED_S");
					strResult = strTemp + "#BD6#" + LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_LEVEL");
				}

			}
            return strResult;
        }

        /// <summary>
        /// CalibrationInfo 校准实验室信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationLabInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            CalibrationInfo calInfo = CalRecord.CalibrationInfo;
            // Lab cells are written only when calibration info has lab info attached.
            CalibrationLabInfo calLab = calInfo.LabInfo;
            if (calLab != null)
            {
                npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 8, calLab.Name));// G.名称
                npoiInfo.Add(new NPOIValue(InfoSheetName, 5, 8, calLab.Address));// G.地址
                npoiInfo.Add(new NPOIValue(InfoSheetName, 7, 8, calLab.Contacts));// G.联系人
                npoiInfo.Add(new NPOIValue(InfoSheetName, 9, 8, calLab.Telephone));// G.联系电话
                npoiInfo.Add(new NPOIValue(InfoSheetName, 11, 8, calLab.ZipCode));// G.邮政编码
                npoiInfo.Add(new NPOIValue(InfoSheetName, 13, 8, calLab.Fax));// G.传真
                npoiInfo.Add(new NPOIValue(InfoSheetName, 15, 8, calLab.Website));// G.网址
                npoiInfo.Add(new NPOIValue(InfoSheetName, 17, 8, calLab.Email));// G.邮箱
                npoiInfo.Add(new NPOIValue(InfoSheetName, 19, 8, calLab.CalPlace));//G.校准地点
                npoiInfo.Add(new NPOIValue(InfoSheetName, 21, 8, calLab.GrantCertNo));//G.国家Grant编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 23, 8, calLab.ISOCertNo));//G.CNAS认证编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 25, 8, calLab.LabCertNo));// G.lab编号
                npoiInfo.Add(new NPOIValue(InfoSheetName, 27, 8, calLab.Remark));// G.备注
            }
            return npoiInfo;
        }

        /// <summary>
        /// CalibrationInfo 参照标准信息
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_CalibrationInfo_NormInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            CalibrationInfo calInfo = CalRecord.CalibrationInfo;
            ObservableCollection<SerializableIndustryNorm> normList = calInfo.IndustryNormList;
            // A null or empty norm list writes nothing, so the norm area of the template stays
            // blank.
            if (normList != null && normList.Count > 0)
            {
                // Each norm gets its own second coordinate starting at 10: with two norms the
                // first is written at 10 and the second at 11, and the first coordinate picks the
                // field.
                for (int i = 0; i < normList.Count; i++)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 10 + i, normList[i].Name));// H.名称
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 5, 10 + i, normList[i].Code));// H.编号
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 7, 10 + i, normList[i].ReleaseDate));// H.发布日期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 9, 10 + i, normList[i].ImplementationDate));// H.实施日期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 11, 10 + i, normList[i].Issuer));// H.发布单位
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 13, 10 + i, normList[i].Description));// H.简介
                }
            }
            return npoiInfo;
        }


        protected List<NPOIValue> GetInfo_CalibrationInfo_CalibrationDeviceList()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            CalibrationInfo calInfo = CalRecord.CalibrationInfo;
            ObservableCollection<LabDevice> calDeviceList = calInfo.CalibrationDeviceList;
            // Devices reuse the 10 + i indexing of the norms but use first coordinates 32–69, so
            // the two lists do not share cells.
            if (calDeviceList != null && calDeviceList.Count > 0)
            {
                // For example the third device (i = 2) writes its name at (32, 12) and its
                // traceability certificate number at (69, 12).
                for (int i = 0; i < calDeviceList.Count; i++)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 32, 10 + i, calDeviceList[i].DeviceName));// I.中文名
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 34, 10 + i, calDeviceList[i].DeviceNo));// I.编号
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 36, 10 + i, calDeviceList[i].Manufacturer));// I.制造厂商
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 38, 10 + i, calDeviceList[i].Model));// I.型号\系列
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 40, 10 + i, calDeviceList[i].CertNo));// I.证书编号
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 42, 10 + i, calDeviceList[i].DueDate));// I.证书有效期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 44, 10 + i, calDeviceList[i].ManufactureDate));// I.出厂日期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 46, 10 + i, calDeviceList[i].StandardRange));// I.标准器量程范围
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 48, 10 + i, calDeviceList[i].StandardAccuracy));// I.标准器准确度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 50, 10 + i, calDeviceList[i].PressureGauge_Uncertainty));// I.检定装置扩展不确定度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 52, 10 + i, calDeviceList[i].Uncertainty));// I.检定装置不确定度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 53, 10 + i, calDeviceList[i].ExtendUncertainty));// I.校准装置扩展不确定度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 54, 10 + i, calDeviceList[i].LabDeviceNo));// I.实验室设备编号\标识
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 55, 10 + i, calDeviceList[i].CalDate));// I.校准日期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 56, 10 + i, calDeviceList[i].Remark));// I.备注
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 57, 10 + i, calDeviceList[i].Multimeter_Range));// I.多用表.量程
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 58, 10 + i, calDeviceList[i].Multimeter_Measurement));// I.多用表.测量准确度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 59, 10 + i, calDeviceList[i].Multimeter_Source));// I.多用表.源准确度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 60, 10 + i, calDeviceList[i].Multimeter_Other));// I.多用表.其他
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 61, 10 + i, calDeviceList[i].Multimeter_Accuracy));// I.多用表.最终准确度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 62, 10 + i, calDeviceList[i].PressureController_Range));// I.压力控制器控制范围值
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 63, 10 + i, calDeviceList[i].PressureController_ControlVolatility));// I.压力控制器控制波动
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 64, 10 + i, calDeviceList[i].PressureController_Other));// I.压力控制器其他
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 65, 10 + i, calDeviceList[i].TraceabilityInstitution));// I.溯源单位
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 66, 10 + i, calDeviceList[i].TraceabilityStandard));// I.参照标准名称
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 67, 10 + i, calDeviceList[i].STDTraceabilityStandard));// I.检定装置参照标准名称
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 68, 10 + i, calDeviceList[i].STDTraceabilityInstitution));// I.检定装置溯源单位
                    npoiInfo.Add(new NPOIValue(InfoSheetName, 69, 10 + i, calDeviceList[i].SocialPubSTDCertNo));// I.上一级标准编号

                }
            }
            return npoiInfo;
        }


        /// <summary>
        /// 设备用到的标准器
        /// </summary>
        /// <returns></returns>
        protected List<NPOIValue> GetInfo_MeasurementStandardInfo()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            CalibrationInfo calInfo = CalRecord.CalibrationInfo;
            ObservableCollection<MeasurementStandardInfo> calDeviceList = calInfo.MeasurementStandarList;
            // Measurement standards also index from 10 along the second coordinate, using first
            // coordinates from 76 upward so they stay clear of the device band.
            if (calDeviceList != null && calDeviceList.Count > 0)
            {
                // index1 is the base of the band; the fields sit at fixed offsets from it with
                // gaps, so moving index1 shifts the whole standard block together.
                int index1 = 76;
                int index2 = 10;
                for (int i = 0; i < calDeviceList.Count; i++)
                {
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1, index2 + i, calDeviceList[i].Name));// G.名称
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 1, index2 + i, calDeviceList[i].EnName));// G.英文名
                    // With index1 at 76 the certificate number lands at 79 and the remark at 107;
                    // the second standard (i = 1) writes these at second coordinate 11.
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 3, index2 + i, calDeviceList[i].CertNo));// G.编号
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 4, index2 + i, calDeviceList[i].CertNoP));// G.编号-格式化
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 6, index2 + i, calDeviceList[i].SN));// G.标准器ID
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 8, index2 + i, calDeviceList[i].State));// G.状态
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 10, index2 + i, calDeviceList[i].Range));// G.量程
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 12, index2 + i, calDeviceList[i].Accuracy));// G.准确度
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 14, index2 + i, calDeviceList[i].AssessUnit));// G.指标评定单位
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 15, index2 + i, calDeviceList[i].BeAssessUnit));// G.指标评定单位.被测
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 17, index2 + i, calDeviceList[i].ApprovalAuthority));// G.审批权限
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 19, index2 + i, calDeviceList[i].ProfessionalField));// G.专业领域
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 21, index2 + i, calDeviceList[i].PersonInCharge));// G.负责人
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 23, index2 + i, calDeviceList[i].MaintainDepartment));// G.保管部门
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 25, index2 + i, calDeviceList[i].DueDate));// G.证书有效期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 26, index2 + i, calDeviceList[i].DueDateP));// G.证书有效期.(自定义格式)
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 28, index2 + i, calDeviceList[i].IssueDate));// G.发证日期
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 29, index2 + i, calDeviceList[i].IssueDateP));// G.发证日期.(自定义格式)
                    npoiInfo.Add(new NPOIValue(InfoSheetName, index1 + 31, index2 + i, calDeviceList[i].Remark));// G.备注
                }
            }
            return npoiInfo;
        }

        #endregion

        #region 1.3 CalibrationResultInfo
        /// <summary>
        /// CalibrationResultInfo
        /// </summary>
        /// <returns></returns>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultInfo()
        {
            // TestData comes from the base class; without it none of the three result cells are
            // written.
            List<NPOIValue> npoiInfo = new List<NPOIValue>();

            TestDataBase testData = TestData;
            if (testData != null)
            {
                npoiInfo.Add(new NPOIValue(InfoSheetName, 3, 20, Certificate.BusinessType.TypeName));// D.经营模式（检具）
                npoiInfo.Add(new NPOIValue(InfoSheetName, 28, 20, testData.TestResult));// D.检测结果（检具）
                // The non-pass content uses second coordinate 19 rather than 20, unlike the two
                // cells above it.
                npoiInfo.Add(new NPOIValue(InfoSheetName, 32, 19, CalRecord.CalibrationInfo.GetExpotNoPassContent()));// D.不合格项内容
            }
            return npoiInfo;
        }


        /// <summary>
        /// Returns an empty list here; this is a virtual hook that derived exporters can override
        /// to add result data to the info sheet.
        /// </summary>
        protected virtual List<NPOIValue> GetInfo_CalibrationResultData()
        {
            List<NPOIValue> npoiInfo = new List<NPOIValue>();
            return npoiInfo;
        }
        #endregion

        #endregion

        #region 2. Data
        /// <summary>
        /// Data sheet 1 is filled from the as-found test data; the item info is added before the
        /// data info.
        /// </summary>
        protected List<NPOIValue> GetData1()
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();
            npoiData.AddRange(GetData1_TestItemInfo());
            npoiData.AddRange(GetData1_TestDataInfo());
            return npoiData;
        }

        /// <summary>
        /// The as-found data is passed as is, even when null; any null handling is left to
        /// GetData_TestItemInfo and its overrides.
        /// </summary>
        protected List<NPOIValue> GetData1_TestItemInfo()
        {
            return GetData_TestItemInfo(CalRecord.AsFoundData, Data1SheetName);
        }

        protected List<NPOIValue> GetData1_TestDataInfo()
        {
            return GetData_TestDataInfo(CalRecord.AsFoundData, Data1SheetName);
        }
       
        /// <summary>
        /// Data sheet 2 mirrors data sheet 1 but is filled from the as-left test data.
        /// </summary>
        protected List<NPOIValue> GetData2()
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();
            npoiData.AddRange(GetData2_TestItemInfo());
            npoiData.AddRange(GetData2_TestDataInfo());
            return npoiData;
        }
        /// <summary>
        /// Same shared helper as sheet 1; only the data source and sheet name differ, so one
        /// override serves both sheets.
        /// </summary>
        protected List<NPOIValue> GetData2_TestItemInfo()
        {
            return GetData_TestItemInfo(CalRecord.AsLeftData, Data2SheetName);
        }

        protected List<NPOIValue> GetData2_TestDataInfo()
        {
            return GetData_TestDataInfo(CalRecord.AsLeftData, Data2SheetName);
        }

        /// <summary>
        /// Empty virtual hook; derived classes override it to lay out test items for whichever data
        /// set and sheet name they are given.
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestItemInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();
            return npoiData;
        }

        /// <summary>
        /// Empty virtual hook for the measured data rows, called once for the as-found data and
        /// once for the as-left data.
        /// </summary>
        protected virtual List<NPOIValue> GetData_TestDataInfo(TestDataBase testDataBase, string sheetName)
        {
            List<NPOIValue> npoiData = new List<NPOIValue>();
            return npoiData;
        }



		#endregion

		#endregion


		#region NPOIValue

		/// <summary>
		/// Extends the base cover index info; the gauge-specific cells are added only when the UUT
		/// info is a gauge type.
		/// </summary>
		protected override List<NPOIValue> GetCoverInfo_UUTInfo_UUTIndexInfo()
		{
			List<NPOIValue> npoiInfo = base.GetCoverInfo_UUTInfo_UUTIndexInfo();
			Pro_GaugeInfoBase gaugeInfo = CalRecord.UUTInfo as Pro_GaugeInfoBase;
			if (gaugeInfo != null)
			{
				// The full-scale accuracy is written twice, to two separate cover cells, so both
				// template positions show the same value.
				npoiInfo.Add(new NPOIValue(CoverHideSheetName, 13, 3, gaugeInfo.FullScaleAccuracy));// E.量程精度.客户显示
				npoiInfo.Add(new NPOIValue(CoverHideSheetName, 15, 3, gaugeInfo.FullScaleAccuracy));// E.量程精度.计量要求
				npoiInfo.Add(new NPOIValue(CoverHideSheetName, 5, 3, gaugeInfo.InputSignalString));// E.输入信号
			}
			return npoiInfo;
		}

		/// <summary>
		/// Replaces the base conclusion with a simple pass or not-pass text for the hidden cover
		/// sheet.
		/// </summary>
		protected override List<NPOIValue> GetCoverInfo_CalibrationInfo_CalibrationBaseInfo_Conclusion()
		{
			List<NPOIValue> npoiInfo = new List<NPOIValue>();
			string sResult = string.Empty;
			// The cell at (59, 13) is still added when TestData is null, holding an empty string.
			if (CalRecord.TestData != null)
			{
				// Only Pass maps to the pass text; every other status, including ones that are
				// neither pass nor fail, maps to the not-pass text.
				if (CalRecord.TestData.TestResult == CalibrationRecordTestItemStatus.Pass)
				{
					sResult = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_PASS");
				}
				else
				{
					sResult = LanguageHelper.Instance.GetString("LANG_DOMAIN_CALIBRATIONRECORDSTATUS_UNPASS");
				}
			}
			npoiInfo.Add(new NPOIValue(CoverHideSheetName, 59, 13, sResult));// F.检测结论
			return npoiInfo;
		}

		/// <summary>
		/// Adds a test result entry to the base cover result info for either the as-found or the
		/// as-left data, as chosen by isAsLeft.
		/// </summary>
		protected override List<NPOIValue> GetCoverResultInfo(bool isAsLeft)
		{
			List<NPOIValue> npoiInfo = base.GetCoverResultInfo(isAsLeft);
			// If the selected data set does not exist, only the base result values are returned.
			TestDataBase tdBase = GetTestData(isAsLeft);
			if (tdBase != null)
				npoiInfo.AddRange(GetCoverParamResult(CoverResultItem.RESULT, GetCalItemSettingTxt(tdBase.TestResult, "Conclusion", true), isAsLeft, null));// D.测试结果
			return npoiInfo;
		}
		#endregion

		#region OverrideFunctions
		/// <summary>
		/// The full set of template sheet keys: the six JJG keys followed by the two ADT keys; a
		/// new list is built on each access.
		/// </summary>
		public override List<string> AllSheetNames
        {
            get
            {
                return new List<string>()
                {
                    SHEETNAME_SELVENO_CERTIFICATE,
                    SHEETNAME_SELVENO_NOTICE,
                    SHEETNAME_SELVENO_RECORD,
                    SHEETNAME_SELVENO_RECORD_AFAL,

					SHEETNAME_SELVENO_RECORD_DISPLAY,
					SHEETNAME_SELVENO_RECORD_AFAL_DISPLAY,
					SHEETNAME_ADT_CERTIFICATE,
					SHEETNAME_ADT_CERTIFICATE_AFAL
				};
            }
        }
		/// <summary>
		/// JJG-only keys; non-JJG records remove these from the deletion candidates so they are
		/// never deleted.
		/// </summary>
		public List<string> AllSheetNames_JJG
		{
			get
			{
				return new List<string>()
				{
					SHEETNAME_SELVENO_CERTIFICATE,
					SHEETNAME_SELVENO_NOTICE,
					SHEETNAME_SELVENO_RECORD,
					SHEETNAME_SELVENO_RECORD_AFAL,

					SHEETNAME_SELVENO_RECORD_DISPLAY,
					SHEETNAME_SELVENO_RECORD_AFAL_DISPLAY
				};
			}
		}
		/// <summary>
		/// ADT-only keys; JJG records remove these from the deletion candidates in the same way.
		/// </summary>
		public List<string> AllSheetNames_ADT  // 互检证书
		{
			get
			{
				return new List<string>()
				{
					SHEETNAME_ADT_CERTIFICATE,
					SHEETNAME_ADT_CERTIFICATE_AFAL
				};
			}
		}

		/// <summary>
		/// Picks the single template sheet to keep, converted from its language key; the result
		/// also drives which sheets get deleted.
		/// </summary>
		public override List<string> GetRemainingTemplateSheetNames(CertificateExcelInfo info)
        {
			// JJG records choose among certificate, notice and record sheets; all other standard
			// types always get an ADT certificate sheet, whatever the export type.
			if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
			{
				if (info.ExportType.ID == SheetType.Certificate.ID)
				{
					// Only a Pass calibration result keeps the certificate sheet; any other
					// result, such as a failure, keeps the notice sheet instead.
					if (info.Record.CalibrationInfo.CalibrationResult.StatusID == CalibrationRecordTestItemStatus.Pass.StatusID)
							return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_CERTIFICATE);
					return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_NOTICE);
				}
				else if (info.ExportType.ID == SheetType.Record.ID)
				{
					// Records holding both as-found and as-left data keep the combined record
					// sheet; any other data type keeps the plain record sheet.
					if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
						return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD_AFAL);
					return ConvertLanguageResourceToSheetName(SHEETNAME_SELVENO_RECORD);
				}
			}
			else
			{
				// The same data type test applies on the ADT side: both data sets use the combined
				// ADT certificate, otherwise the single one.
				if (info.Record.TestDataType == TestDataType.AsFoundAndAsLeft)
					return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE_AFAL);
				return ConvertLanguageResourceToSheetName(SHEETNAME_ADT_CERTIFICATE);
			}
			// Reached only for JJG records whose export type is neither certificate nor record,
			// which leaves the choice to the base class.
			return base.GetRemainingTemplateSheetNames(info);
        }

        /// <summary>
        /// 获取正在删除的表单文件（创建证书后，删除根据模板新建多出来的表单文件）
        /// </summary>
        /// <returns></returns>
        public override List<string> GetDeletingTemplateSheetNames(CertificateExcelInfo info)
        {
            // The kept sheets are computed first so they can be removed from the deletion
            // candidates below.
            List<string> remainingSheeNames = GetRemainingTemplateSheetNames(info);
			// Candidates start from AllSheetNames minus the other standard's group, then any name
			// also in the kept list is dropped; the boolean passed to the converter differs
			// between the two branches.
			if (info.Record.UUTConfiguration.StandardType == IndustryStandardType.JJG)
			{
				// For example a JJG record export with both data sets starts from the six JJG keys
				// and drops the kept combined record name.
				return ConvertLanguageResourceToSheetName(AllSheetNames.Where(t => !AllSheetNames_ADT.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(), true);
			}
			else
			{
				return ConvertLanguageResourceToSheetName(AllSheetNames.Where(t => !AllSheetNames_JJG.Contains(t)).Where(t => !remainingSheeNames.Contains(t)).ToList(), false);
			}
		}

        #endregion
    }


}
