/*
 * Keeps a registry of adapters, one per ACalIndicator, that copy indicator values from a
 * metering-station standard instrument item onto a StandardInstrument. The static constructor
 * fills the registry by reflection the first time the type is used. GetAdapter resolves a platform
 * classify id to an indicator through CopilotInstrumentClassify, and then to the registered
 * instance. The base Convert reads two certificate tokens, and subclasses can use the protected
 * TryGet helpers to read further JSON paths. Every helper dereferences the item's Indicator, so it
 * must be non-null before they run.
 */
using MimeZo.Copilot.Messages;
using MimeZo.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Selbera.ACal.Dto.References;
using MimeZo.Models;

namespace MimeZo.Copilot.Adapters
{
	/// <summary>
	/// 计量工位标准仪器到计量标准适配器
	/// </summary>
	/// <remarks>
	/// 创建时间：2025-4-21<br />
	/// </remarks>    
	public class CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter 
						: IEntityConvertAdapter<CopilotMeteringStandardInstrumentItem, StandardInstrument>
	{
		/// <summary>
		/// Shared by all callers: each registered adapter is one instance reused for every
		/// conversion, so adapters must not hold per-call state.
		/// </summary>
		private static Dictionary<ACalIndicator, CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter> _InstrumentAdapters;

		/// <summary>
		/// ACal指标对象类型
		/// </summary>
		public virtual ACalIndicator ACalIndicator { get; protected set; }

		/// <summary>
		/// 静态成员 初始化(包含已注册适配器)的实验室仪器指标类型
		/// </summary>
		static CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter()
		{
			_InstrumentAdapters = new Dictionary<ACalIndicator, CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter>();
			//注册所有适配器
			AutoRegisterAllAdapters();
		}

		/// <summary>
		/// 根据Copilot平台的仪器分类标识 获取相对应的仪器适配器
		/// </summary>
		/// <param name="instrumentClassifyId">Copilot平台仪器分类标识</param>
		/// <returns></returns>
		public static CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter GetAdapter(string instrumentClassifyId)
		{
			// Null comes back when the id is empty, is unknown to CopilotInstrumentClassify, or
			// maps to an indicator with no registered adapter.
			CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter ret = null;
			if (!string.IsNullOrEmpty(instrumentClassifyId))
			{
				//#1 先根据Copilot平台仪器分类标识 从配置文件(Json)中找到对应的仪器指标类型信息
				if (CopilotInstrumentClassify.TryGetById(instrumentClassifyId, out CopilotInstrumentClassify copilotInst) == true)
				{
					//#2 再根据仪器指标类型 匹配出已注册仪器适配器
					if (_InstrumentAdapters.ContainsKey(copilotInst.ACalIndicator))
					{
						ret = _InstrumentAdapters[copilotInst.ACalIndicator];
						return ret;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 自动注册所有适配器
		/// </summary>
		private static void AutoRegisterAllAdapters()
		{
			var baseType = typeof(CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter);
			// Matches every non-abstract class in this assembly that is assignable to this type,
			// including this type itself.
			var adapterTypes = Assembly.GetExecutingAssembly().GetTypes()
				.Where(t => t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t))
				.ToList();
			foreach (var type in adapterTypes)
			{
				// A type that cannot be created, for example one without a public parameterless
				// constructor, is skipped without stopping the others.
				try
				{
					var adapter = Activator.CreateInstance(type) as CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter;
					// Adapters without an indicator are skipped. For a repeated indicator the
					// first type enumerated wins, and GetTypes gives no guaranteed order.
					if (adapter.ACalIndicator != null && !_InstrumentAdapters.ContainsKey(adapter.ACalIndicator))
					{
						_InstrumentAdapters.Add(adapter.ACalIndicator, adapter);
					}
				}
				catch
				{
					// 忽略实例化失败的适配器类
				}
			}
		}

		/// <summary>
		/// 转换源对象到目标对象
		/// </summary>
		/// <param name="source">源对象</param>
		/// <param name="target">目标对象</param>
		public virtual void Convert(CopilotMeteringStandardInstrumentItem source, ref StandardInstrument target)
		{
			StandardInstrument stdinst = target;
			if (stdinst == null)
			{
				return;
			}

			#region 解析所有指标值
			//可政行证书的量程
			string paramString = null;
			// A token absent from Indicator leaves the existing value. A present token of any JSON
			// type is written as its text.
			paramString = source.Indicator.SelectToken("measuring_range")?.ToString();
			if (paramString != null) stdinst.CertificateMeasuringRange = paramString;
			//可政行证书的精度等级
			paramString = source.Indicator.SelectToken("accuracy_class")?.ToString();
			if (paramString != null) stdinst.CertificateAccuracyClass = paramString;
			#endregion
		}

		#region 解析指标值的通用方法
		/// <summary>
		/// 指标token对应的数组为字符串转List<double>
		/// </summary>
		/// <param name="source">仪器任务数据项</param>
		/// <param name="jsonPath">指标token</param>
		/// <param name="parsedValue">数值对象</param>
		/// <returns>是否转换成功</returns>
		protected bool TryGetIndicatorStringArrayToDoubleList(CopilotMeteringStandardInstrumentItem source, string jsonPath, out List<double> parsedValue)
		{
			// A missing token, a non-array token or elements that do not convert to double all
			// return false, with parsedValue left as the empty list created here.
			parsedValue = new List<double>();
			var tok = source.Indicator.SelectToken(jsonPath);
			if (tok != null && tok.Type == JTokenType.Array)
			{
				try
				{
					parsedValue = tok.ToObject<List<double>>();
				}
				catch (Exception)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指标token对应的值为字符串转字符串
		/// </summary>
		/// <param name="source">仪器任务数据项</param>
		/// <param name="jsonPath">指标token</param>
		/// <param name="parsedValue">数值对象</param>
		/// <returns>是否转换成功</returns>
		protected bool TryGetIndicatorString(CopilotMeteringStandardInstrumentItem source, string jsonPath, out string parsedValue)
		{
			parsedValue = null;
			// Any token type counts as found, so an object or array comes back as its JSON text.
			string tmpString = source.Indicator.SelectToken(jsonPath)?.ToString();
			if (tmpString != null)
			{
				parsedValue = tmpString;
				return true;
			}
			return false;
		}

		/// <summary>
		/// 指标token对应的值为字符串转double类型
		/// </summary>
		/// <param name="source">仪器任务数据项</param>
		/// <param name="jsonPath">指标token</param>
		/// <param name="parsedValue">数值对象</param>
		/// <returns>是否转换成功</returns>
		protected bool TryGetIndicatorStringToDouble(CopilotMeteringStandardInstrumentItem source, string jsonPath, out double parsedValue)
		{
			parsedValue = double.NaN;
			// Only scalar JValue tokens give text; arrays and objects give null and a false
			// result. With AllowThousands, "1,234.5" parses to 1234.5.
			string tmpString = (source.Indicator.SelectToken(jsonPath) as JValue)?.ToString(CultureInfo.InvariantCulture);
			// This uses the invariant culture, and a missing token gives false with 0 rather than
			// NaN.
			return double.TryParse(tmpString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsedValue);
		}

		/// <summary>
		/// 指标token对应的值为字符串转布尔类型
		/// </summary>
		/// <param name="source">仪器任务数据项</param>
		/// <param name="jsonPath">指标token</param>
		/// <param name="parsedValue">数值对象</param>
		/// <returns>是否转换成功</returns>
		protected bool TryGetIndicatorStringToBool(CopilotMeteringStandardInstrumentItem source, string jsonPath, out bool parsedValue)
		{
			parsedValue = false;
			string tmpString = source.Indicator.SelectToken(jsonPath)?.ToString();
			// Only the exact texts 0 and 1 are accepted. Anything else, including a JSON true or
			// false, which renders as True or False, returns false with parsedValue false.
			if (tmpString == "0")
			{
				parsedValue = false;
				return true;
			}
			else if (tmpString == "1")
			{
				parsedValue = true;
				return true;
			}
			else
			{

				return false;
			}
		}
		#endregion        
	}
}
