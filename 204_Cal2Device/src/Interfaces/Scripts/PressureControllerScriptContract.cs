/*
 * Exposes a device script's pressure-controller functions as typed C# methods. Every method first
 * acquires the script engine lock for the configured engine type. It then checks through
 * IsContainMember that the script defines the named function, and only then calls it on the
 * dynamic scriptModule. The reading methods take a JSON string from the script and parse its
 * numbers leniently, using NaN when a number won't parse, and turn integer unit IDs into units
 * with PressureUnit.Parse. When a function is absent, most setters return false. SetPressureUnit
 * and Zero return true instead, GetVentWaitSeconds returns 3, and the readers return null or
 * Empty.
 */
using Cal2.Device.Base;
using Cal2.MetrologyBase;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using System.Linq.Expressions;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Wpf.ModuleBase.Scripts;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Binder = Microsoft.CSharp.RuntimeBinder.Binder;
using Unit = Selbera.Domain.Unit;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;

namespace Cal2.Device.Interfaces.Scripts
{
    using Pressure = Cal2.MetrologyBase.Pressure;
    using PressureRange = Cal2.MetrologyBase.PressureRange;
    public class PressureControllerScriptContract : XDeviceScriptContract
    {
        public PressureControllerScriptContract(XDeviceConfig deviceConfig) : base(deviceConfig)
        {
        }


        public bool SetMeasureMode(object comm)
        {
            // The lock spans both the membership check and the call. The && short-circuits, so a
            // script without setMeasureMode gives false and scriptModule is never touched.
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setMeasureMode") && scriptModule.setMeasureMode(comm);
        }

        public bool SetControlMode(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setControlMode") && scriptModule.setControlMode(comm);
        }

        public bool Vent(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("vent") && scriptModule.vent(comm);
        }

        public bool SetTargetPressure(object comm, Pressure targetPressure)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("setTargetPressure"))
                    return false;
                // The unit comes from the pressure's SUnit text. If it parses to an empty unit,
                // the method returns false without calling the script, and the script gets the
                // unit's Value rather than its text.
                var unit = PressureUnit.Parse(targetPressure.SUnit);
                return !unit.IsEmpty() && scriptModule.setTargetPressure(comm, targetPressure.P, unit.Value);
            }
        }

        public bool GetSlewrateType(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("getSlewrateType") && scriptModule.getSlewrateType(comm);
        }

        public bool SetMaxSlewrateValue(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setMaxSlewrateValue") && scriptModule.setMaxSlewrateValue(comm);
        }


        public bool SetSlewrateValue(object comm, Pressure pressure)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setSlewrateValue") && scriptModule.setSlewrateValue(comm, pressure);
        }

        public bool SetSlewrate(object comm, SlewRateMode mode)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setSlewrate") && scriptModule.setSlewrate(comm, (int) mode);
        }

        public PressureControllerMeasureValue GetPressureControllerLiveData(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("getPressureControllerLiveData"))
                    return null;
                // The script returns JSON whose fields sv, svUnitID, pv, pvUnitID, isStable and
                // isControl are read below.
                string s = scriptModule.getPressureControllerLiveData(comm);
                dynamic jo = JsonConvert.DeserializeObject(s);

                double sv = 0;
                // A set point that won't parse becomes NaN instead of staying 0, so it can't pass
                // for a real zero reading.
                if (!double.TryParse(jo.sv.ToString(), out sv))
                    sv = double.NaN;
                int svu = 0;
                // A unit ID that won't parse leaves svu at 0, and that value goes to
                // PressureUnit.Parse as is.
                int.TryParse(jo.svUnitID.ToString(), out svu);
                var svUnit = PressureUnit.Parse(svu);
                var pressureSetPoint = new Pressure(sv, svUnit.Display);


                double pv = 0;
                if (!double.TryParse(jo.pv.ToString(), out pv))
                    pv = double.NaN;
                int pvu = 0;
                int.TryParse(jo.pvUnitID.ToString(), out pvu);
                Unit pvUnit = PressureUnit.Parse(pvu);
                var pressureMeasure = new Pressure(pv, pvUnit.Display);

                // isStable and isControl are converted straight from the JSON tokens to bool.
                bool isStable = jo.isStable;


                bool isControl = jo.isControl;
                // When isControl is false, the mode stays the value -1 cast to the enum rather
                // than Control.
                var mode = (PressureControlMode)(-1);
                if (isControl)
                    mode = PressureControlMode.Control;
                // Only the set point, the measured pressure, stability and mode come from the
                // script; the other four arguments are fixed here.
                return new PressureControllerMeasureValue(pressureSetPoint, pressureMeasure, null, null, isStable, mode, false, false);
            }
        }

        public bool SetPressureType(object comm, PressureSensorType sensorType)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return IsContainMember("setPressureType") && scriptModule.setPressureType(comm, sensorType.Value);
        }

        public int GetVentWaitSeconds(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return !IsContainMember("getVentWaitSeconds") ? 3 : scriptModule.getVentWaitSeconds(comm);
        }

        public PressureRange GetControllerRatedRange(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("getControllerRatedRange"))
                    return PressureRange.Empty;
                // The script returns JSON with Lrv, Urv and UnitID. For example,
                // {"Lrv":"0","Urv":"x","UnitID":"7"} gives lower 0 and upper NaN, and the range
                // carries whatever unit ID 7 parses to.
                string s = scriptModule.getControllerRatedRange(comm);

                dynamic jo = JsonConvert.DeserializeObject(s);

                double lowerBoundry = 0;
                if (!double.TryParse(jo.Lrv.ToString(), out lowerBoundry))
                    lowerBoundry = double.NaN;

                double upperBoundry = 0;
                if (!double.TryParse(jo.Urv.ToString(), out upperBoundry))
                    upperBoundry = double.NaN;

                int uintId = 0;
                int.TryParse(jo.UnitID.ToString(), out uintId);
                Unit unit = PressureUnit.Parse(uintId);
                // The unit's Display text links the two unit types. The ID is first parsed to a
                // domain unit, and its text is then parsed again into the MetrologyBase unit that
                // PressureRange needs.
                var unitType = MetrologyBase.PressureUnit.Parse(unit.Display);

                return new PressureRange(lowerBoundry, upperBoundry, unitType);
            }
        }

        public void SetPressureChannel(object comm, PressureChannelType channelType)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                if (IsContainMember("setPressureChannel"))
                    scriptModule.setPressureChannel(comm, channelType);
        }

        public Pressure GetPressure(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("getPressure"))
                    return Pressure.Empty;
                // The script returns JSON with Value and UnitID; the same NaN and unit-ID-0 rules
                // as the live data apply.
                string s = scriptModule.getPressure(comm);
                dynamic jo = JsonConvert.DeserializeObject(s);
                double value = 0;
                if (!double.TryParse(jo.Value.ToString(), out value))
                    value = double.NaN;
                int id = 0;
                int.TryParse(jo.UnitID.ToString(), out id);
                Unit unit = PressureUnit.Parse(id);
                return new Pressure(value, unit.Display);
            }
        }

        public PressureRange GetPressureRange(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("getPressureRange"))
                    return PressureRange.Empty;
                // This parses the same way as GetControllerRatedRange but calls getPressureRange
                // on the script.
                string s = scriptModule.getPressureRange(comm);

                dynamic jo = JsonConvert.DeserializeObject(s);

                double lowerBoundry = 0;
                if (!double.TryParse(jo.Lrv.ToString(), out lowerBoundry))
                    lowerBoundry = double.NaN;

                double upperBoundry = 0;
                if (!double.TryParse(jo.Urv.ToString(), out upperBoundry))
                    upperBoundry = double.NaN;

                int uintId = 0;
                int.TryParse(jo.UnitID.ToString(), out uintId);
                Unit unit = PressureUnit.Parse(uintId);
                var unitType = MetrologyBase.PressureUnit.Parse(unit.Display);

                return new PressureRange(lowerBoundry, upperBoundry, unitType);
            }
        }
        public bool SetPressureUnit(object comm, string unit)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (!IsContainMember("setPressureUnit"))
                    return true;
                var u = PressureUnit.Parse(unit);
                return !u.IsEmpty() && scriptModule.setPressureUnit(comm, u.Value);
            }
        }
        public bool Zero(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
                return !IsContainMember("zero") || scriptModule.zero(comm);
        }
    }

}
