/*
 * Turns platform task items into DUT records and, when an item's classify id resolves to a
 * registered CopilotTaskItemToInstrumentAdapter, also builds the DUT's Instrument. Collect accepts
 * either a task sequence or a response wrapping a task list and runs Convert once per item.
 * Convert copies identity and order fields and derives connection type and record state from
 * status codes. It then parses range and accuracy, first from the model text and then from the
 * item's dedicated fields, which win when both parse. The Instrument is created last, filled from
 * the finished DUT, and then given instrument-specific values by the indicator adapter.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Dto;
using MimeZo.Models;
using MimeZo.Services;
using MimeZo.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.References;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Cal2.DomainModel;
namespace MimeZo.Copilot.Adapters
{
	/// <summary>
	/// Copilot任务数据项到DUT的转换适配器
	/// </summary>
	/// <remarks>
	/// 创建时间：2022-6-30<br />
	/// </remarks>    
	public class CopilotTaskItemToDutAdapter
					: IEntityConvertAdapter<CopilotTaskItem, DUT>
					, IDutCollector
	{
		/// <summary>
		/// 转换CpTaskItem值对象到DUT
		/// </summary>
		/// <param name="source">Copilot任务数据项</param>
		/// <param name="target">DUT</param>
		public virtual void Convert(CopilotTaskItem source, ref DUT target)
		{ 
			target.DUTNo = source.TaskId;		//检测任务号作为委托单号码，用于保持唯一性
			target.OrderNo = source.OrderNo;	//委托任务号
			target.SampleNo = source.ManagementNum;  //取样单号(按照用户的想法来用"器具编号")
			target.Name = source.Equipment;		//受检设备名称
			if (!string.IsNullOrEmpty(source.EquipmentActualName))
			{
				target.Name = source.EquipmentActualName;
			}
			target.JishiCheckType = source.CertificateType;
			target.Model = source.Model;		//型号规格
			target.Manufacturer = source.Manufacturer; //制造厂
			target.FactoryNo = source.SerialNum;	//出厂编号
			target.JishiOrderNo = source.OrderNo;	//平台委托单号
			target.JishiOrderSingleNo = source.OrderSingleNo;	//平台委托单单号
			List<object> list = new List<object>();
			// Builds the registration number from whichever ids are present. TaskId "T1" and
			// SampleId "S2" give "T1-S2", only one gives that id alone, and neither leaves the
			// field unchanged.
			if (!string.IsNullOrEmpty(source.TaskId)) 
			{ 
				list.Add(source.TaskId); 
			}
			if (!string.IsNullOrEmpty(source.SampleId))
			{
				list.Add(source.SampleId);
			}
			if (list.Count > 0)
			{
				target.JishiRegistrationNoSampleNo = string.Join("-", list); 	//平台操作号(登记号-样品编号)
			}
			target.CalFee = source.CalibrationFee;	//检定/校准费
			DateTime dt;
			// A missing or unparseable service date leaves ReceivedDate as the new DUT had it.
			if (System.DateTime.TryParse(source.ServiceDate, out dt))
			{
				target.ReceivedDate = dt;			//送检日期
			}
			
			target.Remark = source.Note;		//备注

			//从source提取调整后的检测方式信息
			string detectionTypeCodeString = source.DetectionTypeCode;
			ApiProxyProfile apiProxyProfile;
			bool parss = TryParseApiProxyProfile(detectionTypeCodeString, out apiProxyProfile);
			// Only the self-calibration and internal codes set ConnectionType; external codes and
			// unknown values leave it unset.
			if (parss)
            {
				target.ConnectionType = apiProxyProfile.ToString();
			}

			//从Model字段提取，必须通过类型判断，不能依赖有没有，因为在处理前，可能被其它厂家的解析器先处理后填充了
			if (IsValidString(target.Model))
			{
				// Model text is parsed first, so the Range and Accuracy fields below overwrite
				// what the model gave whenever they parse.
				string paramString = target.Model;
				MimeZo.Dto.Range inputRange;
				parss = TryParseRange(paramString, out inputRange);
				if (parss)
				{
					target.InputRange = inputRange;
				}
				double accuracy;
				parss = TryParseAccuracy(paramString, out accuracy);
				if (parss)
				{
					target.AccurateValue = accuracy;
				}
			}

			//从Copilot任务数据项结构体Range字段提取
			if (IsValidString(source.Range))
			{
				//因为字段相同，所以可以复用被调用的方法
				bool paras;
				MimeZo.Dto.Range inputRange;
				paras = TryParseRange(source.Range, out inputRange);
				if(paras)
                {
					target.InputRange = inputRange;
				}
			}

			//从Copilot任务数据项结构体Accuracy字段提取
			if (IsValidString(source.Accuracy))
			{
				//因为字段相同，所以可以复用被调用的方法
				bool paras;
				double accuracy;
				paras = TryParseAccuracy(source.Accuracy, out accuracy);
				if (paras)
				{
					target.AccurateValue = accuracy;
				}
			}

			//从Copilot任务数据项结构体Customer、Location字段提取
			target.Owner = new InstrumentOwner()
			{
				Name = source.Customer,
				Address = source.Location
			};

			//解析扩展字段：检定/校准业务类型 类型的两个字段是从CopilotTaskItem数据取的
			target.ExtendedBusinessType = source.CertificateType;
			// 从原有的处理中的一条初始化记录(非备好的记录)开始进行复测，结果复用
			target.ExtendedRecordState = "0";	//记录状态		
			// ExtendedRecordState stays "0" unless a recognised status code marks the record as
			// prepared, which sets "1".
			if (source != null)
			{
				bool parsed;
				bool isPreparedRecord;
				parsed = TryParseIsPreparedRecord(source, out isPreparedRecord);
				if (parsed)
				{
					target.ExtendedRecordState = isPreparedRecord ? "1" : "0";
				}
			}

			target.ExtendedCertificateFlag = source.CertificateFlag;

			target.ExtendedFinishFlag = source.FinishFlag;

			//从Copilot任务数据项结构体InstrumentClassifyId字段提取
			var instCid = source.InstrumentClassifyId;
			if (!string.IsNullOrEmpty(instCid))
			{
				var adapter = CopilotTaskItemToInstrumentAdapter.GetAdapter(instCid);
				if (adapter != null)
				{
					var inst = Instrument.Create(adapter.InstrumentType);
					if (inst != null)
					{
						// Runs after every DUT field above is set, because the instrument copies
						// its values from the DUT.
						LoadInstrumentFromDut(target, ref inst);
						target.Instrument = inst;
						// The instrument type's description becomes UUTTypeID only when it is an
						// integer; otherwise UUTTypeID is left unchanged.
						string typeId = inst.InstrumentType.GetDescription();
						//UUTTypeID 用于根据服务端定义的厂家接口适配器。
						if(int.TryParse(typeId, out int uid)) target.UUTTypeID = uid;
						// The adapter's helpers read Indicator directly, so they are only called
						// when it exists.
						if (source.Indicator != null)
						{
							adapter.Convert(source, ref inst);
						}
					}
				}
			}
		}

		/// <summary>
		/// 判断值是否有效。如果为null或empty, 则返回false
		/// </summary>
		/// <param name="input">待判断值</param>
		/// <returns>返回判断结果</returns>
		private bool IsValidString(string input)
		{
			return (string.IsNullOrEmpty(input)) ? false : true;
		}

		/// <summary>
		/// 尝试解析量程字符串
		/// </summary>
		/// <param name="rangeString">量程字符串</param>
		/// <param name="range">量程值对象</param>
		/// <returns>返回是否解析成功</returns>
		private bool TryParseRange(string rangeString, out Dto.Range range)
		{
			range = null;
			// The helper splits the text into lower bound, upper bound and unit strings; this
			// method only turns those into numbers and a unit display.
			bool ret = PraseUserUUTHelper.TryParseRange(rangeString, out string rangeDownString
				, out string rangeUpString, out string unitDisplayString);
			if (ret)
			{
				// Commas become dots before an invariant parse, so "-0,5" becomes -0.5. A bound
				// that fails to parse keeps its default while the method still returns true, and
				// an unknown unit leaves RangeUnit unset.
				range = new MimeZo.Dto.Range();
				//#region 转换成双精度浮点数
				if(double.TryParse(rangeDownString.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out double valRes)) range.RangeDown = valRes;	//支持浮点数负数
				if (double.TryParse(rangeUpString.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out valRes)) range.RangeUp = valRes;	//支持浮点数负数
				if (Selbera.Domain.Unit.TryParse(unitDisplayString, out Selbera.Domain.Unit del))
				{
					var der = del;
					// A unit parsed as mPa is stored as MPa.
					if (del == Selbera.Domain.Mechanics.PressureUnit.mPa) der = PressureUnit.MPa;	//特殊情况
					string den = der.Display;
					range.RangeUnit = den;
				}

				//#endregion
			}
			return ret;
		}

		/// <summary>
		/// 尝试解析精度字符串
		/// </summary>
		/// <param name="modelString">型号字符串</param>
		/// <param name="accuracy">精度值</param>
		/// <returns>返回是否解析成功</returns>
		private bool TryParseAccuracy(string modelString, out double accuracy)
		{
			bool ret = PraseUserUUTHelper.TryParseAccuracy(modelString, out accuracy);
			return ret;
		}

		/// <summary>
		/// 尝试解析接入方式 连接类型
		/// </summary>
		/// <param name="detectionTypeCodeString">检测方式代码</param>
		/// <param name="apiProxyProfile">ApiProxy连接类型</param>
		/// <returns>返回是否解析成功</returns>
		private bool TryParseApiProxyProfile(string detectionTypeCodeString
			, out ApiProxyProfile apiProxyProfile)
		{
			apiProxyProfile = ApiProxyProfile.Default;
			bool isValid = false;
			// "unit_self_calibration" maps to SelfCal, and "internal" or "internal_site" map to
			// Lab. Any other code, null included, returns false with Default.
			switch (detectionTypeCodeString)
			{
				case "unit_self_calibration":
					apiProxyProfile = ApiProxyProfile.SelfCal;
					isValid = true;
					break;
				case "internal":
				case "internal_site":
					apiProxyProfile = ApiProxyProfile.Lab;
					isValid = true;
					break;
				case "external":
				case "external_site":
					break;
				default:
					break;
			}

			return isValid;
		}
		private bool TryParseIsPreparedRecord(CopilotTaskItem source, out bool isPreparedRecord)
		{
			isPreparedRecord = false;
			bool isValid = false;
			string detectionStatusString = source.DetectionStatus;
			// DetectionStatus is checked first, and when it is one of the listed codes
			// DetailStatus is never read. For example, DetectionStatus "copilot" gives not
			// prepared even if DetailStatus is "completed".
			switch (detectionStatusString)
			{
				case "to_cal":
				case "to_verify":
				case "to_upload":
				case "finish":
				case "terminate":
				case "manual":
					isPreparedRecord = true;
					isValid = true;
					break;
				case "to_add":
				case "copilot":
					isPreparedRecord = false;
					isValid = true;
					break;
				default:
					break;
			}
			if(isValid) { return isValid; }

			string detailStatusString = source.DetailStatus;
			// This is reached only for an unrecognised DetectionStatus such as null. Here
			// DetailStatus "completed" gives prepared and "to_check" gives not prepared, and a
			// value in neither list returns false.
			switch (detailStatusString)
			{
				case "to_assign":
				case "completed":
				case "in_audit":
				case "finish":
					isPreparedRecord = true;
					isValid = true;
					break;
				case "in_detection":
				case "to_check":
					isPreparedRecord = false;
					isValid = true;
					break;
				default:
					break;
			}
			return isValid;
		}

		private void LoadInstrumentFromDut(DUT source, ref Instrument target)
		{
			target.DUTNo = source.DUTNo;
			target.OrderNo = source.OrderNo;
			target.SampleNo = source.SampleNo;
			target.Name = source.Name;
			target.Model = source.Model;
			target.Manufacturer = source.Manufacturer;
			target.FactoryNo = source.FactoryNo;
			target.CalFee = source.CalFee;
			target.ReceivedDate = source.ReceivedDate;
			target.Uncertainty = source.Uncertainty;
			target.ManufactureDate = source.ManufactureDate;
			target.DueDate = source.DueDate;
			target.Remark = source.Remark;
			target.ReserveNoOne = source.ReserveNoOne;
			target.ReserveNoTwo = source.ReserveNoTwo;
			// A new owner is built from copied fields, so the instrument does not share the DUT's
			// owner object. A null owner yields null fields and default dates.
			target.Owner = new InstrumentOwner()
			{
				Name = source.Owner?.Name,
				Address = source.Owner?.Address,
				Contacts = source.Owner?.Contacts,
				Fax = source.Owner?.Fax,
				Email = source.Owner?.Email,
				Telephone = source.Owner?.Telephone,
				ZipCode = source.Owner?.ZipCode,
				Website = source.Owner?.Website,
				CreatedDate = source.Owner?.CreatedDate ?? default,
				UpdateDate = source.Owner?.UpdateDate ?? default,
				Operator = source.Owner?.Operator,
				Remark = source.Owner?.Remark
			};
			target.Installation = new InstrumentInstallationInfo()
			{
				Name = source.InstallLocation,
				InstallMode = source.InstallMode
			};
			target.ConnectionType = source.ConnectionType;
			target.OtherInformation = source.OtherInformation;
			// Null created or updated dates on the DUT become default(DateTime).
			target.CreatedTime = source.CreateDate ?? default;
			target.UpdateDate = source.UpdateDate ?? default;

		}

		#region IDutCollector Members

		/// <summary>
		/// 收集数据源数据 转换成 输出DUT数据列表
		/// </summary>
		/// <param name="source">数据源数据</param>
		/// <returns>返回输出DUT数据列表</returns>
		public List<DUT> Collect(object source)
		{
			//先从数据源中获取用户输入数据
			var cpTasks = source as IEnumerable<CopilotTaskItem>;
			// Any input that is neither a task sequence nor a response wrapping a task list
			// returns null.
			if (cpTasks == null)
			{
				var dataResponse = source as Response_Copilot_Data
										< List<CopilotTaskItem> >;
				if (dataResponse == null)
				{
					return null;
				}
				cpTasks = dataResponse.Data;
			}
			// A response whose Data is null also returns null, while an empty task list gives an
			// empty DUT list.
			if(cpTasks == null) { return null; }
			//把输出的DUT列表先创建出来
			List<DUT> duts = new List<DUT>();
			//再根据循环数据源中数据
			foreach (CopilotTaskItem cp in cpTasks)
			{
				// Each task gets a fresh DUT, so the output matches the input in count and order.
				DUT dut = new DUT();
				Convert(cp, ref dut);
				duts.Add(dut);
			}
			return duts;
		}

		#endregion
	}
}
