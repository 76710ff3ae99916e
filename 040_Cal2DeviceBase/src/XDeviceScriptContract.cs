/*
 * Wraps a device script so that callers can query and initialise a device through optional
 * functions the script may define. Each public method takes the lock for the configured engine
 * type and keeps it while it checks for the script member and calls it. A missing member gives a
 * fixed default instead of an error. initDevice turns the initialization argument into a JSON
 * object for the script.
 */
using System.Dynamic;
using System.IO.Ports;
using Cal2.Core;
using Cal2.Util;
using Cal2.Wpf.Helpers;
using System.Runtime.CompilerServices;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase.Scripts;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Newtonsoft.Json;
using PressureUnit = Selbera.Domain.Mechanics.PressureUnit;

namespace Cal2.Device.Base
{
    public abstract class XDeviceScriptContract : ScriptContract
    {
        /// <summary>
        /// The methods read EngineType from this config, so none of them should be called after
        /// OnClosingScriptContract has set it to null.
        /// </summary>
        protected XDeviceConfig deviceConfig = null;

        public XDeviceScriptContract(XDeviceConfig config) : base(config.EngineType, "Devices", config.DeviceModel)
        {
            deviceConfig = config;
        }

        /// <summary>
        /// The lock covers both the member check and the call, so no other caller of the same
        /// engine type can run between them. A script without isExist reports false.
        /// </summary>
        public virtual bool isExist(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (this.IsContainMember("isExist"))
                {
                    return scriptModule.isExist(comm);
                }
                return false;
            }
        }
        /// <summary>
        /// A missing script function gives an empty string rather than null; getSerialNumber and
        /// getDeviceType follow the same rule.
        /// </summary>
        public virtual string getVersion(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (this.IsContainMember("getVersion"))
                {
                    return scriptModule.getVersion(comm);
                }
                return "";
            }
        }
        public virtual string getSerialNumber(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (this.IsContainMember("getSerialNumber"))
                {
                    return scriptModule.getSerialNumber(comm);
                }
                return "";
            }
        }
        public virtual string getDeviceType(object comm)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (this.IsContainMember("getDeviceType"))
                {
                    return scriptModule.getDeviceType(comm);
                }
                return "";
            }
        }

        /// <summary>
        /// Returns true when the script has no initDevice, so a script without it counts as
        /// initialised successfully.
        /// </summary>
        public virtual bool initDevice(object comm, DeviceInitializationArgument args)
        {
            using (ScriptEngineProvider.AcquireLock(deviceConfig.EngineType))
            {
                if (this.IsContainMember("initDevice"))
                {
                    // Keys are added only when their data exists, so the JSON leaves out absent
                    // fields; with only UUTType set, the script receives just a DUTTypeID key.
                    dynamic obj = new ExpandoObject();

                    if (args.UUTType != null)
                    {
                        obj.DUTTypeID = args.UUTType.UUTTypeID;
                    }
                    if (args.SubUUTType != null)
                    {
                        obj.SubDUTTypeID = args.SubUUTType.UUTTypeID;
                    }

                    // The range is sent only when it is present and not empty, and then lower
                    // bound, upper bound and unit are always sent together.
                    if (args.UUTPressureRange != null && !args.UUTPressureRange.IsEmpty())
                    {
                        obj.RangeLower = args.UUTPressureRange.Down.P;
                        obj.RangeUpper = args.UUTPressureRange.Up.P;
                        // The range unit name is parsed into a PressureUnit, and its Value is sent
                        // as the unit ID.
                        var unit = PressureUnit.Parse(args.UUTPressureRange.Unit.Name);
                        obj.RangeUnitID = unit.Value;
                    }

                    if (!args.PressureType.IsUnknown())
                    {
                        obj.PressureType = args.PressureType.Value;
                    }

                    // The script receives a JSON string instead of the dynamic object.
                    string json = JsonConvert.SerializeObject(obj);
                    return scriptModule.initDevice(comm, json);
                }
                return true;
            }
        }

        public override void OnClosingScriptContract()
        {
            deviceConfig = null;
        }
    }
}
