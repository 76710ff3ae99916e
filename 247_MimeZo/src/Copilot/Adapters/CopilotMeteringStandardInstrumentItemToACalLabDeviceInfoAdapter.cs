/*
 * Maps one metering-station standard instrument record onto a local lab device record, then builds
 * the StandardInstrument attached to it. Convert copies the plain fields and parses the two dates
 * and the calibration cycle text. Only after those are set does it copy them on into a new
 * StandardInstrument, so the cycle fields must be filled before that step. When the item's
 * classify id resolves to a registered
 * CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter, that adapter chooses the
 * device type and fills indicator-based values. TryParseCalCycle and
 * CalibrationIntervalDateTypeToDateUnit turn cycle text into the two different interval types the
 * two records use.
 */
using MimeZo.Copilot.Messages;
using System;
using System.Linq;
using System.Text;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References;
using MimeZo.Utils;
using Selbera.ACal.Dto.Instruments;
using Newtonsoft.Json.Linq;
using MimeZo.Dto;
using Selbera.Domain.Mechanics;
using System.Text.RegularExpressions;
using System.Globalization;
using Selbera.Domain;
using MimeZo.Models;
using MimeZo.Services;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;

namespace MimeZo.Copilot.Adapters
{
	/// <summary>
	/// 温湿度计量工位标准仪器到本地计量实验室设备适配器
	/// </summary>
	/// <remarks>
	/// 创建时间：2025-4-21<br />
	/// </remarks>    
	public class CopilotMeteringStandardInstrumentItemToACalLabDeviceInfoAdapter
						 : IEntityConvertAdapter<CopilotMeteringStandardInstrumentItem, ACalLabDeviceInfo>
	{
		/// <summary>
		/// 转换工位标准仪器到本地标准实验室设备
		/// </summary>
		/// <param name="source">工位标准仪器</param>
		/// <param name="target">本地标准实验室设备</param>
		public void Convert(CopilotMeteringStandardInstrumentItem source, ref ACalLabDeviceInfo target)
		{
			// A null source or target returns before anything is written.
			if (source == null || target == null) { return; }

			target.DeviceID = source.Id?.ToString();
			target.DeviceNo = source.ManufacturingCode;
			target.DeviceName = source.InstrumentationName;	//设备名称
			target.LabDeviceNo = source.DeviceNumber;
			target.Manufacturer = source.Manufacturer;
			target.Model = source.Model;
			target.Reserve2 = source.UseCompanyName;
			target.CertNo = source.CertificateNo;

			DateTime tdo;
            // Dates that are null or do not parse in the current culture leave CalDate and DueDate
            // at whatever the target already held.
            if (DateTime.TryParse(source.CalibrationDate, out tdo))
            {
				target.CalDate = tdo;
            }
			if (DateTime.TryParse(source.EffectiveDate, out tdo))
			{
				target.DueDate = tdo;
			}
			// The raw cycle text is stored unchanged, and the numeric interval and unit below come
			// from parsing it.
			string calCycle = source.VerificationPeriod;
			target.CalCycle = calCycle;
			double calCycleValue;
			CalibrationIntervalDateType calCycleType;
			bool ctrp = TryParseCalCycle(calCycle, out calCycleValue, out calCycleType);
            if (ctrp)
            {
				// The cast drops any fraction, so a cycle text of 1.5 gives an interval value of
				// 1.
				target.CalIntervalValue = (int)calCycleValue;
				target.CalIntervalDateTypeObject = calCycleType;
			}
            else
            {
				// Empty or unparseable cycle text falls back to 12 months, which also guarantees
				// CalIntervalValue has a value before LoadStandardInstrumentFromACalLabDeviceInfo
				// reads it.
				target.CalIntervalValue = 12;
				target.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
			}

			target.Certificate_MeasuringRange = source.MearsuringRange;
			target.Certificate_AccuracyClass = source.AccuracyClass;

			//计量工位标准仪器的指示值是没有下列内容，只能通过关键字段关联查找
			Selbera.ACal.Dto.References.StandardInstrument stdInst = new Selbera.ACal.Dto.References.StandardInstrument();
			// This must run after every target field above is set, because the standard instrument
			// is filled by copying from target, not from source.
			LoadStandardInstrumentFromACalLabDeviceInfo(target, ref stdInst);
			target.StandardInstrument = stdInst;
			var instCid = source.InstrumentClassifyId;
			if (!string.IsNullOrEmpty(instCid))
            {
				var adapter = CopilotMeteringStandardInstrumentItemToStandardInstrumentAdapter.GetAdapter(instCid);
				if (adapter != null)
				{
					// #4 先根据仪器适配器标识的仪器指标类型 指定标准器的设备类型
					if (stdInst != null)
					{
						// Takes the first device registered for the adapter's indicator type. When
						// there is none, SystemDeviceID stays as the new StandardInstrument had
						// it.
						var device = ACalDeviceIndicator.GetListByIndicatorType(adapter.ACalIndicator).FirstOrDefault();
						if (device != null)
						{
							stdInst.SystemDeviceID = device.DeviceType.ToString();
						}
					}
					// #5 转换标准器的指标参数
					if (source.Indicator != null)
					{
						// Runs last, so the adapter's indicator values land on top of the copied
						// fields. The base version replaces the certificate range and accuracy
						// class when those tokens exist.
						adapter.Convert(source, ref stdInst);
					}
				}
			}
		}


		/// <summary>
		/// 尝试解析校准周期字符串
		/// </summary>
		/// <param name="calCycleString">校准周期字符串</param>
		/// <param name="calCycleValue">时长数值</param>
		/// <param name="calCycleType">时长类型</param>
		/// <returns>返回是否解析成功</returns>
		public bool TryParseCalCycle(string calCycleString, out double calCycleValue
			, out CalibrationIntervalDateType calCycleType)
		{
			calCycleValue = 0;
			calCycleType = null;

			if (string.IsNullOrEmpty(calCycleString)) { return false; }

			// Finds the first number anywhere in the text, optionally negative and with a dot or
			// comma fraction, then optional spaces and a run of Latin letters or CJK ideographs as
			// the unit. For "6 months" the value is 6 and the unit text is "months"; for "12" the
			// unit text is empty.
			string res_numberItem = @"(?<value>(-?\d+)([.,]\d+)?)";
			string res_symbolItem = @"(?<type>[\u4e00-\u9fa5A-Za-z]*)";
			string remain_cyclePattern = string.Format(@"{0}\s*({1})?", res_numberItem, res_symbolItem);
			Regex remainRegex = new Regex(remain_cyclePattern);

            Match match = remainRegex.Match(calCycleString);

            if (match.Success)
            {
				string res_numberString = match.Groups["value"].Value;
				string res_symbolString = match.Groups["type"].Value;
				bool prasedC = double.TryParse(res_numberString, NumberStyles.Any, NumberFormatInfo.CurrentInfo, out calCycleValue);
				if (prasedC == false) { return false; }
				if (string.IsNullOrEmpty(res_symbolString))
				{
					// A bare number is taken as months, so "12" gives 12 months.
					calCycleType = CalibrationIntervalDateType.Months;
				}
				else
				{
					// Success depends only on the number having parsed; the outcome of this unit
					// parse does not change the return value.
					CalibrationIntervalDateType.TryParse(res_symbolString, out calCycleType);
				}
				return true;
			}
            else
            {
				return false;
			}


		}

		/// <summary>
		/// 将本地计量实验室设备指标的校准周期类型对象转换为实验室服务端时长类型
		/// </summary>
		/// <param name="calCycleType">时长类型</param>
		/// <returns></returns>
		public DateUnit CalibrationIntervalDateTypeToDateUnit(CalibrationIntervalDateType calCycleType)
		{
			// Months is the starting value, so null or any interval type not listed below maps to
			// DateUnit.Months.
			DateUnit dateUnit = DateUnit.Months;

			if (calCycleType == CalibrationIntervalDateType.Months)
			{
				dateUnit = DateUnit.Months;
			}
			else if (calCycleType == CalibrationIntervalDateType.Year)
			{
				dateUnit = DateUnit.Years;
			}
			else if (calCycleType == CalibrationIntervalDateType.Days)
			{
				dateUnit = DateUnit.Days;
			}
			else if (calCycleType == CalibrationIntervalDateType.Weeks)
			{
				dateUnit = DateUnit.Weeks;
			}

			return dateUnit;
		}

		//私有方法

		/// <summary>
		/// 从本地计量室设备加载标准仪器信息
		/// </summary>
		/// <param name="source">源本地计量室设备</param>
		/// <param name="target">目标标准仪器</param>
		private void LoadStandardInstrumentFromACalLabDeviceInfo(ACalLabDeviceInfo source, ref Selbera.ACal.Dto.References.StandardInstrument target)
		{
			target.ID = source.DeviceID;
			target.DeviceNo = source.DeviceNo;
			target.DeviceName = source.DeviceName;
			target.AssetNo = source.LabDeviceNo;
			target.Manufacturer = source.Manufacturer;
			target.Model = source.Model;
			target.Reserve2 = source.Reserve2;
			target.CertNo = source.CertNo;
			target.CalDate = source.CalDate;
			target.DueDate = source.DueDate;

			// .Value needs CalIntervalValue to be set, which Convert always does before calling
			// here.
			float calValue = source.CalIntervalValue.Value;
			DateUnit calCycleDateUnit = CalibrationIntervalDateTypeToDateUnit(source.CalIntervalDateTypeObject);
			target.CalCycle = new TestCycle(calValue, calCycleDateUnit, true);
			target.IsCycleCal = target.CalCycle.Enable;

			target.CertificateMeasuringRange = source.Certificate_MeasuringRange;
			target.CertificateAccuracyClass = source.Certificate_AccuracyClass;
		}

	}
}
