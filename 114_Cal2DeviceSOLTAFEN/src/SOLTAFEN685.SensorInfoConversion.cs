/*
 * Converts temperature-sensor records between the calibration domain model and the Selbera TAU
 * sensor classes, in both directions. The two protected converters take an RTD or thermistor
 * record and choose a TAU sensor class by the record's sub-UUT type ID. They fill that class's
 * coefficients, then copy the shared identity, calibration-date and range fields in a second
 * common pass. ConvertSensorInfo goes the other way: it checks the runtime type of a TAU sensor
 * and builds the matching technical indicator. It returns null for unrecognised types, missing
 * lookups or too few parameters. None of the three methods keeps instance state; each works from
 * its argument and static helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Extends;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Interfaces.Temperatures.Function;
using Cal2.Device.Interfaces.TempFieldTest;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.MetrologyBase.TechnicalIndicator;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TAU;
using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
using Unit = Selbera.Domain.Unit;


namespace Cal2.Device.SOLTAFEN
{
	public partial class SOLTAFEN685 : MultimeterBase,
		IMultiChannelTemperatureCollector,
		IMultimeterWithMultiChannel,
		IPressureMultiplexSwitch,
		IPressureSwitchOfChannelCount,
		IPressureSwitchOfSetChannel,
		ITestPressureSwitchOfBELLEMEX,
		IMultiSwitchOfMeasuringGear,
		IMultiZero,
		IGetDataAcquisitionChannelProfile,
		ISetDataAcquisitionChannelProfile,
		IReadingMultiChannelData,
		IEffectiveReadingTemperatureSwitchValue,
		IReadingCascadeChannelTemperatureSwitchValue,
		IInnerColdJunctionCompensator,
		IDataAcquisitionRate,
		ICurrentCommutation,
		IThreeWireResistanceCurrentCommutation,
		IAutoMeasuringWire3RTD,
		ISharingDevice,
		IInstallDriver,
		ISmartConnection,
		IMultimeterAccuracyInfo,
		ISuperMeasurementMode,
		ITempFieldTestDevice,
		ILargeGearMeasureRTD
	{
		#region Function

		/// <summary>
		/// Returns the TAU sensor paired with its SensorType. The pair stays (Unknow, null) when
		/// the record has no technical indicator or no sub-type, so callers must test Value for
		/// null.
		/// </summary>
		protected KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo> ConvertToXmasCustomRTDSensorInfo(
			RTDInfo rtd)
		{
			Guid id = Guid.Empty;
			// TryParse leaves id as Guid.Empty when UUTID is null or not a GUID; in that case the
			// Id assignment below is skipped and the sensor keeps its own Id.
			Guid.TryParse(rtd.UUTID, out id);
			var result = new KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(SensorType.Unknow, null);
			RTDTechnicalIndicator indicator = rtd.RTDTechnicalIndicator;
			if (indicator != null &&
				rtd.SubUUTType != null)
			{
				// Only this exact sub-type ID yields an RTDCVD900 sensor with A, B and C copied.
				// Every other sub-type falls back to an RTDIEC751 sensor that carries R0 alone.
				if (rtd.SubUUTType.UUTTypeID == 20029999)
				{
					var xmasSensor = new RTDCVDSensor();
					result = new KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(SensorType.RTDCVD900, xmasSensor);
					xmasSensor.R0 = indicator.R0;
					xmasSensor.A = indicator.a;
					xmasSensor.B = indicator.b;
					xmasSensor.C = indicator.c;
					// ElectricalUnitId gets the same fixed value in both branches here and in the
					// thermistor converter.
					xmasSensor.ElectricalUnitId = 1281;
					xmasSensor.Type = SensorType.RTDCVD900;
				}
				else
				{
					var xmasSensor = new RTDSensor();
					result = new KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(SensorType.RTDIEC751, xmasSensor);
					xmasSensor.R0 = indicator.R0;
					xmasSensor.ElectricalUnitId = 1281;
					xmasSensor.Type = SensorType.RTDIEC751;
				}
			}
			// The second pass fills the fields common to every sensor class and runs only when a
			// branch above created a sensor.
			if (result.Value != null)
			{
				Selbera.Comm.Devices.TAU.TemperatureSensorInfo xmasSensor = result.Value;
				if (id != Guid.Empty)
				{
					xmasSensor.Id = id;
				}
				xmasSensor.SN = rtd.FactoryNo;
				xmasSensor.Name = rtd.UUTName;
				if (rtd.CalDate.HasValue)
				{
					xmasSensor.CalibrateDate = rtd.CalDate.Value;
					// IndateDays is set only when both dates exist, and the int cast truncates the
					// span. For example, a span of 730.9 days gives 730, and a due date before the
					// calibration date gives a negative count.
					if (rtd.DueDate.HasValue)
						xmasSensor.IndateDays = (int)(rtd.DueDate.Value - rtd.CalDate.Value).TotalDays;
				}
				if (indicator != null &&
					indicator.Range != null &&
					!indicator.Range.IsEmpty())
				{
					// An empty or missing range leaves TMin, TMax and the unit untouched on the
					// new sensor.
					xmasSensor.TMin = indicator.Range.Lower.Value;
					xmasSensor.TMax = indicator.Range.Upper.Value;
					int tempUnitid;
					// GetUnitID returns text; if it does not parse as an integer,
					// TemperatureUnitId keeps the value the sensor already had.
					if (int.TryParse(TAUBase.GetUnitID(indicator.Range.Unit), out tempUnitid))
					{
						xmasSensor.TemperatureUnitId = tempUnitid;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Follows the same two-pass shape as the RTD converter, but accepts a single sub-type ID.
		/// Any other sub-type that has an indicator throws MachineException instead of returning an
		/// empty pair.
		/// </summary>
		protected KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo> ConvertToXmasCustomThermistorInfo(
			ThermistorThermometerInfo rtd)
		{
			Guid id = Guid.Empty;
			Guid.TryParse(rtd.UUTID, out id);
			var result = new KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(SensorType.Unknow, null);
			ThermistorThermometerIndicator indicator = rtd.TechnicalIndicator;
			if (indicator != null &&
				rtd.SubUUTType != null)
			{
				if (rtd.SubUUTType.UUTTypeID == 20040020)
				{
					var xmasSensor = new NTCSensor();
					result = new KeyValuePair<SensorType, Selbera.Comm.Devices.TAU.TemperatureSensorInfo>(SensorType.NTC, xmasSensor);
					// Each coefficient is copied only when present, so a missing Bp, Rtn or Tn
					// keeps the NTCSensor's own value.
					if (indicator.Bp != null)
						xmasSensor.B = indicator.Bp.Value;
					if (indicator.Rtn != null)
						xmasSensor.Rn = indicator.Rtn.Value;
					if (indicator.Tn != null)
						xmasSensor.Tn = indicator.Tn.Value;
					xmasSensor.ElectricalUnitId = 1281;
					xmasSensor.Type = SensorType.NTC;
				}
				else
				{
					throw new MachineException("not support PTC Thermistor.");
				}
			}
			if (result.Value != null)
			{
				Selbera.Comm.Devices.TAU.TemperatureSensorInfo xmasSensor = result.Value;
				if (id != Guid.Empty)
				{
					xmasSensor.Id = id;
				}
				xmasSensor.SN = rtd.FactoryNo;
				xmasSensor.Name = rtd.UUTName;
				if (rtd.CalDate.HasValue)
				{
					xmasSensor.CalibrateDate = rtd.CalDate.Value;
					if (rtd.DueDate.HasValue)
						xmasSensor.IndateDays = (int)(rtd.DueDate.Value - rtd.CalDate.Value).TotalDays;
				}
				if (indicator != null &&
					indicator.Range != null &&
					!indicator.Range.IsEmpty())
				{
					xmasSensor.TMin = indicator.Range.Lower.Value;
					xmasSensor.TMax = indicator.Range.Upper.Value;
					int tempUnitid;
					if (int.TryParse(TAUBase.GetUnitID(indicator.Range.Unit), out tempUnitid))
					{
						xmasSensor.TemperatureUnitId = tempUnitid;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Builds a domain TemperatureSensorInfo from a TAU sensor; null input gives null. The type
		/// checks run in order, so a sensor matching several of them takes the first matching
		/// branch. Every successful branch sets the range from TMin, TMax and the parsed unit ID
		/// and copies IsReadOnly to IsSmartSensor.
		/// </summary>
		public static TemperatureSensorInfo ConvertSensorInfo(Selbera.Comm.Devices.TAU.TemperatureSensorInfo xmasSensorInfo)
		{
			if (xmasSensorInfo == null)
				return null;

			var sensor = new TemperatureSensorInfo();
			sensor.DueDate = xmasSensorInfo.NextCalDate;
			sensor.CalDate = xmasSensorInfo.CalibrateDate;
			sensor.SerialNumber = xmasSensorInfo.SN;
			sensor.Name = xmasSensorInfo.Name;
			// The "N" format writes the GUID as 32 hex digits without hyphens.
			sensor.Id = xmasSensorInfo.Id.ToString("N");
			if (xmasSensorInfo is RTDCVDSensor)
			{
				var rtdXmasSensor = xmasSensorInfo as RTDCVDSensor;
				var indicator = new RTDTechnicalIndicator();
				indicator.R0 = rtdXmasSensor.R0;
				indicator.a = rtdXmasSensor.A;
				indicator.b = rtdXmasSensor.B;
				indicator.c = rtdXmasSensor.C;
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
				indicator.InterfaceID = typeof(ICVDSensor).Name;
				sensor.TechnicalIndicator = indicator;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				sensor.Name = rtdXmasSensor.Name;
				return sensor;
			}
			else if (xmasSensorInfo is RTDSensor)
			{
				var rtdXmasSensor = xmasSensorInfo as RTDSensor;
				var indicator = new RTDTechnicalIndicator();
				// The RTDSensor's own coefficients are not read. Instead the sub-type of UUT type
				// 200200 whose Name equals BaseSensorName is found, and R0, a, b and c come from
				// that type's converter defaults. When no sub-type name matches, the method
				// returns null.
				var uuts = UUTTypeHelper.GetUUTType(200200).SubUUTTypeList;
				var uut = uuts.FirstOrDefault(t => t.Name == rtdXmasSensor.BaseSensorName);
				if (uut == null)
					return null;
				int uutTypeid = uut.UUTTypeID;
				RTDConverterBase convertor = TSensorConverterHelper.GetRTDConversion(uutTypeid);
				RTDConversionArgs defaultArges = convertor.GetSensorDefaultArgs() as RTDConversionArgs;
				indicator.R0 = defaultArges.R0;
				indicator.a = defaultArges.a;
				indicator.b = defaultArges.b;
				indicator.c = defaultArges.c;
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
				// Both RTD branches set the same interface name on the indicator.
				indicator.InterfaceID = typeof(ICVDSensor).Name;
				sensor.TechnicalIndicator = indicator;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				sensor.Name = rtdXmasSensor.Name;
				return sensor;
			}
			else if (xmasSensorInfo is SPRTSensor)
			{
				var sprtXmasSensor = xmasSensorInfo as SPRTSensor;
				var indicator = new SPRTTechnicalIndicator();
				indicator.Rtp = sprtXmasSensor.Rtp;
				indicator.a = sprtXmasSensor.a;
				indicator.b = sprtXmasSensor.b;
				indicator.c = sprtXmasSensor.c;
				indicator.a4 = sprtXmasSensor.a4;
				indicator.b4 = sprtXmasSensor.b4;
				if (sprtXmasSensor.LRType == 2) //自定义
					indicator.LRType = SPRT_LR_Type.Custom;
				else
					indicator.LRType = (SPRT_LR_Type)Enum.Parse(typeof(SPRT_LR_Type), sprtXmasSensor.LRType.ToString());
				// Both range types are converted by parsing the device's integer as text, and
				// Enum.Parse accepts numeric strings, so the enum value equals the device number.
				// Only LRType 2 is mapped explicitly to Custom.
				indicator.HRType = (SPRT_HR_Type)Enum.Parse(typeof(SPRT_HR_Type), sprtXmasSensor.HRType.ToString());
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
				indicator.InterfaceID = typeof(IPlatinumThermalResistance).Name;
				sensor.TechnicalIndicator = indicator;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				sensor.Name = sprtXmasSensor.Name;
				return sensor;
			}
			else if (xmasSensorInfo is TCSStandardSensor)
			{
				var tcsXmasSensor = xmasSensorInfo as TCSStandardSensor;
				var indicator = new STCTechnicalIndicator();
				// An Unknow parameter type returns null before any parameters are read.
				if (tcsXmasSensor.ParamType == StandardTCType.Unknow)
					return null;
				try
				{
					// Parameters are read by position. Index 0 is zinc and index 2 is copper.
					// Index 1 is aluminium when ParamType is Alu, otherwise antimony, and the
					// unused one is set to 0. A list with fewer than three entries throws inside
					// the try and makes the method return null.
					var para = tcsXmasSensor.SensorParameter.ToList();
					indicator.Zinc = para[0].Value;
					indicator.Aluminum = tcsXmasSensor.ParamType == StandardTCType.Alu ? para[1].Value : 0;
					indicator.Antimony = tcsXmasSensor.ParamType == StandardTCType.Alu ? 0 : para[1].Value;
					indicator.Copper = para[2].Value;
				}
				catch { return null; }
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
				indicator.InterfaceID = typeof(ISThermocouple).Name;
				sensor.TechnicalIndicator = indicator;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				sensor.Name = tcsXmasSensor.Name;
				return sensor;
			}
			else if (xmasSensorInfo is TCBStandardSensor)
			{
				var tcbXmasSensor = xmasSensorInfo as TCBStandardSensor;
				var indicator = new BTCTechnicalIndicator();
				try
				{
					// Five positional values map to C1100 through C1500 in order; a shorter list
					// throws inside the try and returns null.
					var para = tcbXmasSensor.SensorParameter.ToList();
					indicator.C1100 = para[0].Value;
					indicator.C1200 = para[1].Value;
					indicator.C1300 = para[2].Value;
					indicator.C1400 = para[3].Value;
					indicator.C1500 = para[4].Value;
				}
				catch { return null; }
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));
				indicator.InterfaceID = typeof(IBThermocouple).Name;
				sensor.TechnicalIndicator = indicator;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				sensor.Name = tcbXmasSensor.Name;
				return sensor;
			}
			else if (xmasSensorInfo is NTCSensor)
			{
				var thermistorXmasSensor = xmasSensorInfo as NTCSensor;
				var indicator = new ThermistorThermometerIndicator();
				// This branch clears IsSteinhartHart and copies B, Rn and Tn. The NTC_SH2Sensor
				// branch below sets the flag and copies a, b and c instead.
				indicator.IsNTC = true;
				indicator.IsSteinhartHart = false;
				indicator.Bp = thermistorXmasSensor.B;
				indicator.Rtn = thermistorXmasSensor.Rn;
				indicator.Tn = thermistorXmasSensor.Tn;
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));

				sensor.TechnicalIndicator = indicator;
				sensor.Name = thermistorXmasSensor.Name;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				return sensor;
			}
			else if (xmasSensorInfo is NTC_SH2Sensor)
			{
				var thermistorXmasSensor = xmasSensorInfo as NTC_SH2Sensor;
				var indicator = new ThermistorThermometerIndicator();
				indicator.IsNTC = true;
				indicator.IsSteinhartHart = true;
				indicator.ParameterA = thermistorXmasSensor.a;
				indicator.ParameterB = thermistorXmasSensor.b;
				indicator.ParameterC = thermistorXmasSensor.c;
				indicator.Range = new TemperatureRange(xmasSensorInfo.TMin,
					xmasSensorInfo.TMax, Unit.Parse(xmasSensorInfo.TemperatureUnitId));

				sensor.TechnicalIndicator = indicator;
				sensor.Name = thermistorXmasSensor.Name;
				sensor.TechnicalIndicator.IsSmartSensor = xmasSensorInfo.IsReadOnly;
				return sensor;
			}
			else
			{
				// Any other sensor type yields null, the same result as null input.
				return null;
			}
		}

		#endregion
	}
}
