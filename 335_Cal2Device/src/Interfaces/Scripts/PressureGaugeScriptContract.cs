/*
 * Exposes pressure-gauge operations to a device script. Each method holds the script engine lock
 * for the configured engine type, checks that the loaded script module defines the matching
 * function, and calls it dynamically. When the function is absent, the method returns a neutral
 * default: an empty reading or range, or success. Readings arrive as JSON strings whose fields are
 * parsed into metrology types, with numeric unit codes mapped through the mechanics unit table.
 */
using System.Linq.Expressions;
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Scripts;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Selbera.Domain.Mechanics;

// ReSharper disable once CheckNamespace
namespace Cal2.Device.Interfaces.Scripts
{
	using Pressure = Cal2.MetrologyBase.Pressure;
	using PressureRange = Cal2.MetrologyBase.PressureRange;
	public class PressureGaugeScriptContract : XDeviceScriptContract
	{
		public PressureGaugeScriptContract(XDeviceConfig deviceConfig) : base(deviceConfig)
		{
		}
		/// <summary>
		/// Returns nothing, so a script without this function gives no sign that the channel was
		/// left unchanged.
		/// </summary>
		public void setPressureChannel(object comm, PressureChannelType channelType)
		{
			using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
			{
				if (IsContainMember("setPressureChannel"))
				{
					scriptModule.setPressureChannel(comm, channelType);

				}
			}
		}

		public Pressure getPressure(object comm)
		{
			using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
			{
				if (!IsContainMember("getPressure"))
				{
					return Pressure.Empty;
				}
				var resposeData = (string)scriptModule.getPressure(comm);
				dynamic deserializedData = JsonConvert.DeserializeObject<dynamic>(resposeData);
				double pressureValue;
				// An unparsable Value becomes NaN, so callers get a non-reading instead of an
				// exception.
				if (!double.TryParse(((object)deserializedData.Value).ToString(), out pressureValue))
				{
					pressureValue = double.NaN;
				}
				int unitCode;
				// If UnitID does not parse, unitCode stays 0 and is still passed to Parse.
				int.TryParse(((object)deserializedData.UnitID).ToString(), out unitCode);
				var unit = Selbera.Domain.Mechanics.PressureUnit.Parse(unitCode);
				return new Pressure(pressureValue, unit.Display);
			}
		}

		public PressureRange getPressureRange(object comm)
		{
			using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
			{
				if (!IsContainMember("getPressureRange"))
				{
					return PressureRange.Empty;
				}
				var resposeData = (string)scriptModule.getPressureRange(comm);
				dynamic deserializedData = JsonConvert.DeserializeObject<dynamic>(resposeData);
				double lrv;
				if (!double.TryParse(((object)deserializedData.Lrv).ToString(), out lrv))
				{
					lrv = double.NaN;
				}
				double urv;
				if (!double.TryParse(((object)deserializedData.Urv).ToString(), out urv))
				{
					urv = double.NaN;
				}
				int unitCode;
				int.TryParse(((object)deserializedData.UnitID).ToString(), out unitCode);
				var unit = Selbera.Domain.Mechanics.PressureUnit.Parse(unitCode);
				// Unlike getPressure, which passes the display text straight to Pressure, the
				// range converts that text into a MetrologyBase unit.
				var cal2Unit = MetrologyBase.PressureUnit.Parse(unit.Display);
				
				return new PressureRange(lrv,urv,cal2Unit);
			}
		}

		public bool setPressureUnit(object comm, string unit)
		{
			using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
			{
				if (!IsContainMember("setPressureUnit"))
				{
					return true;
				}
				// The unit is validated before the script is called; an empty parse returns false,
				// and the script receives the unit's Value.
				var unitToSet = Selbera.Domain.Mechanics.PressureUnit.Parse(unit);
				if (unitToSet.IsEmpty())
				{
					return false;
				}
				return scriptModule.setPressureUnit(comm, unitToSet.Value);
			}
		}

		public bool zero(object comm)
		{
			using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
			{
				if (IsContainMember("zero"))
				{
					// The script's result is passed through; a missing zero function counts as
					// success.
					return scriptModule.zero(comm);
				}
				return true;
			}
		}
	}
}
