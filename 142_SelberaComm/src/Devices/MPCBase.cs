/*
 * Drives a pressure controller over a SCPI-style text link, built on SCPIBaseDevice, and exposes
 * its pressure modules as sub-devices created on first use. Every constructor ends in
 * ConstructDefaultInfo, which sets the serial defaults, the command postfix, the reply policy and
 * UTF-8 encoding on the shared CommInstance. Each of the five module slots pairs a type property
 * with an FW_ property that builds a matching device object on that same CommInstance, told apart
 * only by Address. Four type properties classify a queried version string; BPM's type is fixed to
 * CDP. The basic-function methods build one or two command strings and pass them to inherited
 * helpers that send them and then parse or error-check the replies, and the keyboard, buzzer and
 * language setters first read the current state and skip the write when it already matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Commander;
using System.Net;
namespace Selbera.Comm.Devices
{
    using System.Net;

    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Data.MPC;

    using iInstrusDevice = Selbera.Comm.Devices.Interface.IDevice;
    /// <summary>
    /// 此类为标准气体压力控制器类 <br />
    /// 支持如下标准： 
    /// 设备基本功能-MPC.1.MPCBase
    /// --Version: Ⅰ,Ⅱ
    /// --DevType:
    /// --SerialNumber:
    /// --DeviceGUID:
    /// --ManufactureDate:
    /// --SystemDateTime:
    /// --KeyboardLock:
    /// --Buzzer 
    /// --Language Change:
    /// --Reset
    /// --Restart
    /// 电气测量- MPC.4
    /// --IPM:Version: Ⅰ, Ⅱ
    /// EPM:Version: Ⅰ, Ⅱ
    /// SPM:Version: Ⅱ
    /// VPM:Version: Ⅱ
    /// --MeasurementValue: Current, Voltage, 模块压力值电压测量
    /// --Switch: OUT1
    /// 压力测量- MPC.5
    /// --PressureValueReadable(RateTemp, Diff, SetPointTemp, PressureTemp, ControlTemp)
    /// --AllPressureValueReadable
    /// --PressureRangeReadable(IPM, EPM, SPM, VPM)
    /// --PressureRangeDetailedInfoReadable
    /// --ATMOS
    /// 压力控制- MPC.6
    /// --PressureUnitModifiable
    /// --PressureZeroable(IOS, EOS, OTS)
    /// --PressureSetValueModifiable
    /// --PressureControlRangeChangeable
    /// --PressureStableStateReadable
    /// --PressureControlMethod(VC, SLEW, STEP)
    /// --Type: Abs, Rel, Gauge
    /// --Vent
    /// 参数与配置- MPC.7
    /// --TemperatureMeasureValueReadable
    /// --ExternalPressureSupport
    /// 数字量- MPC.8
    /// --MeasureItemChange(Current, Voltage, RMS, SW)
    /// --MeasurementValueReadable(Current, Voltage, RMS, Freq, Phase, Switch)
    /// 数字字量- MPC.9
    /// --当前用户Mode读取.状态(异常/非异常原因描述)
    /// --当前控制压力值，当前控制误差
    /// --当前压力值，当前*Mode下量程值范围。
    /// --当前压力值，当前*Mode下量程值范围，及该量程所使用Module 类型与量程。
    /// --当前控制器状态
    /// --Vent|Idle
    /// --Goto|Control
    /// 模拟量- MPC.10
    /// --当前电源电压读取
    /// --当前空压
    /// --当前外接电压
    ///</summary>
    [System.Serializable]
    public partial class MPCBase :
        // MPC.1.基本功能模块。
        SCPIBaseDevice
        , Interface.IVersionReadable
        , Interface.IVersionStringReadable
        , Interface.IDevTypeModifiable
        , Interface.ISerialNumberModifiable
        , Interface.IManufactureDateModifiable
        , Interface.ISystemDateTimeModifiable
        , Interface.IKeyboardLockable
        , Interface.IBuzzerSettable
        , Interface.ILanguageModifiable
        , Interface.IResettable
        , Interface.IRestartable

        //MPC.5.压力测量模块
        , Interface.IPressureMeasurementReadable
        , Interface.IPressureControllerDataReadable_PressureData
        , Interface.IPressureControllerDataReadable_AllData
        , Interface.IPressureRangeReadable
        , Interface.IPressureRangeDetailedInfoReadable
        , Interface.ISupplyPressureMeasurementReadable
        , Interface.IVacuumPressureMeasurementReadable
        , Interface.IAtmosReadable

        //MPC.6.压力控制模块
        , Interface.IPressureUnitModifiable
        , Interface.IPressureZeroable
        , Interface.IPressureSetValueModifiable
        , Interface.IPressureControlRangeModifiable
        , Interface.IPressureStableStateReadable

        , Interface.IPressureControlModeModifiable
        , Interface.IPressureTypeModifiable
        , Interface.IVentPressureModifiable
        , Interface.IVentable

        // MPC.7.参数与配置
        , Interface.ITemperatureMeasureValueReadable
        , Interface.IExternalPressureModuleSupportable

        //MPC.8.数字量
        , Interface.IMeasureItemChangable_mA
        , Interface.IMeasureItemChangable_V
        , Interface.IMeasureItemChangable_mV
        , Interface.IMeasureItemChangable_Switch

        , Interface.IMeasureValueReadable
        , Interface.IMeasureValueReadable_mA
        , Interface.IMeasureValueReadable_V
        , Interface.IMeasureValueReadable_mV
        , Interface.IMeasureValueReadable_Switch

        , Interface.I24VStateChangable
    {
        #region Filed.

        // One cached sub-device per module slot. Each stays null until its FW_ getter builds it,
        // and from then on that getter returns the same object.
        private ConSTBaseDevice _IPM;
        private ConSTBaseDevice _EPM;
        private ConSTBaseDevice _SPM;
        private ConSTBaseDevice _VPM;
        private ConSTBaseDevice _BPM;

        // Each module has its own lock, which guards both its type detection and its sub-device
        // creation, so a slow version query on one module does not hold up the other modules.
        private object _IPMLock = new object();
        // UnKnown also means "not yet detected": while the value stays UnKnown, the type getter
        // repeats the version query on every access.
        private PressureModuleType _IPMType = PressureModuleType.UnKnown;

        private object _EPMLock = new object();
        private PressureModuleType _EPMType = PressureModuleType.UnKnown;

        private object _SPMLock = new object();
        private PressureModuleType _SPMType = PressureModuleType.UnKnown;

        private object _VPMLock = new object();
        private PressureModuleType _VPMType = PressureModuleType.UnKnown;

        private object _BPMLock = new object();
        private PressureModuleType _BPMType = PressureModuleType.UnKnown;

        // Parser that turns reply lines into an OpenCloseState. The field initializer sets it to
        // Parsers.ParseOpenCloseState, and most constructors assign the same parser again.
        private AnalyseReturnValueHandler<OpenCloseState> analyseReturnOpenCloseStateHandler = Parsers.ParseOpenCloseState;

        #endregion Filed.

        #region 构造函数

        // Module state comes only from the field initializers here. ConstructDefaultInfo then
        // applies the shared device defaults.
        public MPCBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public MPCBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            // Gives every module a fresh lock and the UnKnown type, which is the same state the
            // field initializers produce, so detection on this instance starts from nothing.
            this._IPMLock = new object();
            this._IPMType = PressureModuleType.UnKnown;

            this._EPMLock = new object();
            this._EPMType = PressureModuleType.UnKnown;

            this._SPMLock = new object();
            this._SPMType = PressureModuleType.UnKnown;

            this._VPMLock = new object();
            this._VPMType = PressureModuleType.UnKnown;

            this._BPMLock = new object();
            this._BPMType = PressureModuleType.UnKnown;

            // Assigns the same parser the field initializer already holds.
            this.analyseReturnOpenCloseStateHandler = Parsers.ParseOpenCloseState;

            ConstructDefaultInfo();
        }

        // The explicit port parameters go to the base constructor. ConstructDefaultInfo afterwards
        // registers its fixed default settings separately, through SetDefaultDeviceCommSettings.
        public MPCBase(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this._IPMLock = new object();
            this._IPMType = PressureModuleType.UnKnown;

            this._EPMLock = new object();
            this._EPMType = PressureModuleType.UnKnown;

            this._SPMLock = new object();
            this._SPMType = PressureModuleType.UnKnown;

            this._VPMLock = new object();
            this._VPMType = PressureModuleType.UnKnown;

            this._BPMLock = new object();
            this._BPMType = PressureModuleType.UnKnown;

            this.analyseReturnOpenCloseStateHandler = Parsers.ParseOpenCloseState;

            ConstructDefaultInfo();
        }

        // Opens the named port with the same fixed settings (9600 baud, 8 data bits, two stop
        // bits, no parity) that ConstructDefaultInfo later registers as the defaults.
        public MPCBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        // Takes a prepared settings object. The module state is reset in the same way as in the
        // other constructors.
        public MPCBase(CommSettings settings)
            : base(settings)
        {
            this._IPMLock = new object();
            this._IPMType = PressureModuleType.UnKnown;

            this._EPMLock = new object();
            this._EPMType = PressureModuleType.UnKnown;

            this._SPMLock = new object();
            this._SPMType = PressureModuleType.UnKnown;

            this._VPMLock = new object();
            this._VPMType = PressureModuleType.UnKnown;

            this._BPMLock = new object();
            this._BPMType = PressureModuleType.UnKnown;

            this.analyseReturnOpenCloseStateHandler = Parsers.ParseOpenCloseState;

            ConstructDefaultInfo();
        }

        // Wraps an existing comm client. The module sub-devices built later share this same
        // client, because they are constructed from base.CommInstance.
        public MPCBase(ICommClient commInstance)
            : base(commInstance)
        {
            this._IPMLock = new object();
            this._IPMType = PressureModuleType.UnKnown;

            this._EPMLock = new object();
            this._EPMType = PressureModuleType.UnKnown;

            this._SPMLock = new object();
            this._SPMType = PressureModuleType.UnKnown;

            this._VPMLock = new object();
            this._VPMType = PressureModuleType.UnKnown;

            this._BPMLock = new object();
            this._BPMType = PressureModuleType.UnKnown;

            this.analyseReturnOpenCloseStateHandler = Parsers.ParseOpenCloseState;

            ConstructDefaultInfo();
        }

        // Shared tail of every constructor. It runs after the base constructor, so it overwrites
        // any name, serial number, tag, policy, encoding or retry values that the base set.
        private void ConstructDefaultInfo()
        {
            // These defaults match the settings used by the port-name-only constructor.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None));

            base.Name = "MPC";
            // The serial number starts empty. GetSerialNumber reads it from the device and does
            // not change this property.
            base.SN = string.Empty;
            base.Tag = new object();

            // A new char[1] holds a single '\0'. It must be assigned before the next line, because
            // the policy is built from CmdPostfixs and would otherwise receive the previous array.
            base.CmdPostfixs = new char[1];
            base.Policy = new Commander.iPolicy(2000, 50, 1, CmdPostfixs);
            // This dereferences CommInstance, so each base constructor must have produced a comm
            // client before this runs. Replies are decoded as UTF-8.
            base.CommInstance.Settings.Encoding = System.Text.Encoding.UTF8;

            base.RetryCount = 0;
            base.RetryTimeSpan = 300;
        }

        #endregion 构造函数

        #region 组件管理。

        #region IPM模块。

        // Finds the module type once, from the IPM version string, using double-checked locking. A
        // failed query or an unrecognised reply leaves UnKnown, so the next access asks the device
        // again.
        public PressureModuleType IPMType
        {
            get
            {
                // This check without the lock lets later reads return at once after detection has
                // succeeded.
                if (this._IPMType == PressureModuleType.UnKnown)
                {
                    lock (this._IPMLock)
                    {
                        // Checked again inside the lock, so two threads that both saw UnKnown do
                        // not both query the device.
                        if (this._IPMType == PressureModuleType.UnKnown)
                        {
                            var fwvResult = this.GetVersion_IPM();
                            if (fwvResult.IsCorrect)
                            {
                                // The order of tests matters. "CDP" or "PMK" anywhere wins first.
                                // "DPS-EX" must be tested before "DPS" because it contains "DPS".
                                // For example, "dps-ex 1.2" upper-cases to DPSEX, while "DPS100"
                                // contains neither "CDP", "PMK", "DPS-EX" nor "DS", so it becomes
                                // DPS100.
                                if (fwvResult.Result.ToUpper().Contains("CDP") || fwvResult.Result.ToUpper().Contains("PMK"))
                                    this._IPMType = PressureModuleType.CDP;
                                else if (fwvResult.Result.ToUpper().Contains("DPS-EX") || fwvResult.Result.ToUpper().Contains("DS"))
                                    this._IPMType = PressureModuleType.DPSEX;
                                else if (fwvResult.Result.ToUpper().Contains("DPS"))
                                    this._IPMType = PressureModuleType.DPS100;
                                else
                                    this._IPMType = PressureModuleType.UnKnown;
                            }
                        }
                    }
                }
                return this._IPMType;
            }
        }

        // Builds the IPM sub-device the first time it is read, choosing its class from IPMType.
        // The object is then kept even if the type was UnKnown at that moment, so a later
        // successful detection does not replace a generic ConSTBaseDevice.
        public ConSTBaseDevice FW_IPM
        {
            get
            {
                if (this._IPM == null)
                {
                    // IPMType locks the same _IPMLock from inside this lock. C# monitors are
                    // reentrant, so the same thread does not deadlock.
                    lock (this._IPMLock)
                    {
                        if (this._IPM == null)
                        {
                            // Several type values map to the same CDP class. Only the class chosen
                            // here decides which module-specific methods the Get... helpers below
                            // can reach.
                            if (this.IPMType == PressureModuleType.CDP)
                                this._IPM = new CDP(base.CommInstance);
                            else if (this.IPMType == PressureModuleType.CDPH)
                                this._IPM = new CDP(base.CommInstance);
                            else if (this.IPMType == PressureModuleType.DPS100)
                                this._IPM = new DPSBase(base.CommInstance);
                            else if (this.IPMType == PressureModuleType.CDPR)
                                this._IPM = new CDP(base.CommInstance);
                            else if (this.IPMType == PressureModuleType.DPSEX)
                                this._IPM = new DPSEXBase(base.CommInstance);
                            else
                                this._IPM = new Devices.ConSTBaseDevice(base.CommInstance);

                            // Every module uses this same command prefix and the same comm client,
                            // so Address is the only thing that tells the module sub-devices
                            // apart.
                            this._IPM.Prefix = @"DIAGnostic:FW:PRESsure:MODule ";
                            this._IPM.Address = 129;
                        }
                    }
                }
                return this._IPM;
            }
        }

        // Dispatches on the runtime class of the IPM sub-device, testing CDP, then DPSBase, then
        // DPSEXBase. For the generic ConSTBaseDevice fallback it returns a default-constructed
        // response and sends nothing.
        public iResponse<string> GetIPMSerialNumber()
        {
            if (this.FW_IPM is CDP)
            {
                return (this.FW_IPM as CDP).GetSerialNumber();
            }
            else if (this.FW_IPM is DPSBase)
            {
                return (this.FW_IPM as DPSBase).GetSerialNumber();
            }
            else if (this.FW_IPM is DPSEXBase)
            {
                return (this.FW_IPM as DPSEXBase).GetSerialNumber();
            }
            else
            {
                return new iResponse<string>();
            }
        }

        // Same dispatch as the serial-number getter. For DPSBase modules the sensor supply value
        // is read through GetPressureVoltage, because that class is asked by a different method
        // name.
        public iResponse<double> GetIPMSensorPowerSupplyValue()
        {
            if (this.FW_IPM is CDP)
            {
                return (this.FW_IPM as CDP).GetSensorPowerSupplyValue();
            }
            else if (this.FW_IPM is DPSBase)
            {
                return (this.FW_IPM as DPSBase).GetPressureVoltage();
            }
            else if (this.FW_IPM is DPSEXBase)
            {
                return (this.FW_IPM as DPSEXBase).GetSensorPowerSupplyValue();
            }
            else
            {
                return new iResponse<double>();
            }
        }

        #endregion IPM模块。

        #region EPM模块。

        // Same detection as IPMType, using the EPM version string and its own lock.
        public PressureModuleType EPMType
        {
            get
            {
                if (this._EPMType == PressureModuleType.UnKnown)
                {
                    lock (this._EPMLock)
                    {
                        if (this._EPMType == PressureModuleType.UnKnown)
                        {
                            var fwvResult = this.GetVersion_EPM();
                            if (fwvResult.IsCorrect)
                            {
                                if (fwvResult.Result.ToUpper().Contains("CDP") || fwvResult.Result.ToUpper().Contains("PMK"))
                                    this._EPMType = PressureModuleType.CDP;
                                else if (fwvResult.Result.ToUpper().Contains("DPS-EX") || fwvResult.Result.ToUpper().Contains("DS"))
                                    this._EPMType = PressureModuleType.DPSEX;
                                else if (fwvResult.Result.ToUpper().Contains("DPS"))
                                    this._EPMType = PressureModuleType.DPS100;
                                else
                                    this._EPMType = PressureModuleType.UnKnown;
                            }
                        }
                    }
                }
                return this._EPMType;
            }
        }

        // Same lazy construction as FW_IPM. It differs only in the type source and the address.
        public ConSTBaseDevice FW_EPM
        {
            get
            {
                if (this._EPM == null)
                {
                    lock (this._EPMLock)
                    {
                        if (this._EPM == null)
                        {
                            if (this.EPMType == PressureModuleType.CDP)
                                this._EPM = new CDP(base.CommInstance);
                            else if (this.EPMType == PressureModuleType.CDPH)
                                this._EPM = new CDP(base.CommInstance);
                            else if (this.EPMType == PressureModuleType.DPS100)
                                this._EPM = new DPSBase(base.CommInstance);
                            else if (this.EPMType == PressureModuleType.CDPR)
                                this._EPM = new CDP(base.CommInstance);
                            else if (this.EPMType == PressureModuleType.DPSEX)
                                this._EPM = new DPSEXBase(base.CommInstance);
                            else
                                this._EPM = new Devices.ConSTBaseDevice(base.CommInstance);
                            this._EPM.Prefix = @"DIAGnostic:FW:PRESsure:MODule ";
                            // The EPM module is addressed as 130. The other slots use 129, 131,
                            // 132 and 133.
                            this._EPM.Address = 130;
                        }
                    }
                }
                return this._EPM;
            }
        }

        // Same class dispatch as GetIPMSerialNumber, applied to the EPM sub-device.
        public iResponse<string> GetEPMSerialNumber()
        {
            if (this.FW_EPM is CDP)
            {
                return (this.FW_EPM as CDP).GetSerialNumber();
            }
            else if (this.FW_EPM is DPSBase)
            {
                return (this.FW_EPM as DPSBase).GetSerialNumber();
            }
            else if (this.FW_EPM is DPSEXBase)
            {
                return (this.FW_EPM as DPSEXBase).GetSerialNumber();
            }
            else
            {
                return new iResponse<string>();
            }
        }

        // Same class dispatch as GetIPMSensorPowerSupplyValue. DPSBase again goes through
        // GetPressureVoltage.
        public iResponse<double> GetEPMSensorPowerSupplyValue()
        {
            if (this.FW_EPM is CDP)
            {
                return (this.FW_EPM as CDP).GetSensorPowerSupplyValue();
            }
            else if (this.FW_EPM is DPSBase)
            {
                return (this.FW_EPM as DPSBase).GetPressureVoltage();
            }
            else if (this.FW_EPM is DPSEXBase)
            {
                return (this.FW_EPM as DPSEXBase).GetSensorPowerSupplyValue();
            }
            else
            {
                return new iResponse<double>();
            }
        }

        #endregion EPM模块。

        #region SPM模块。

        // Same detection as IPMType, using the SPM version string.
        public PressureModuleType SPMType
        {
            get
            {
                if (this._SPMType == PressureModuleType.UnKnown)
                {
                    lock (this._SPMLock)
                    {
                        if (this._SPMType == PressureModuleType.UnKnown)
                        {
                            var fwvResult = this.GetVersion_SPM();
                            if (fwvResult.IsCorrect)
                            {
                                if (fwvResult.Result.ToUpper().Contains("CDP") || fwvResult.Result.ToUpper().Contains("PMK"))
                                    this._SPMType = PressureModuleType.CDP;
                                else if (fwvResult.Result.ToUpper().Contains("DPS-EX") || fwvResult.Result.ToUpper().Contains("DS"))
                                    this._SPMType = PressureModuleType.DPSEX;
                                else if (fwvResult.Result.ToUpper().Contains("DPS"))
                                    this._SPMType = PressureModuleType.DPS100;
                                else
                                    this._SPMType = PressureModuleType.UnKnown;
                            }
                        }
                    }
                }
                return this._SPMType;
            }
        }

        // Lazy construction for the SPM slot, with the same reuse of the first object built.
        public ConSTBaseDevice FW_SPM
        {
            get
            {
                if (this._SPM == null)
                {
                    lock (this._SPMLock)
                    {
                        if (this._SPM == null)
                        {
                            if (this.SPMType == PressureModuleType.CDP)
                                this._SPM = new CDP(base.CommInstance);
                            else if (this.SPMType == PressureModuleType.CDPH)
                                this._SPM = new CDP(base.CommInstance);
                            else if (this.SPMType == PressureModuleType.DPS100)
                                this._SPM = new DPSBase(base.CommInstance);
                            else if (this.SPMType == PressureModuleType.DPSEX)
                                this._SPM = new DPSEXBase(base.CommInstance);
                            else
                                this._SPM = new Devices.ConSTBaseDevice(base.CommInstance);

                            this._SPM.Prefix = @"DIAGnostic:FW:PRESsure:MODule ";
                            // The SPM module is addressed as 131.
                            this._SPM.Address = 131;
                        }
                    }
                }
                return this._SPM;
            }
        }

        #endregion SPM模块。

        #region VPM模块。

        // Same detection as IPMType, using the VPM version string.
        public PressureModuleType VPMType
        {
            get
            {
                if (this._VPMType == PressureModuleType.UnKnown)
                {
                    lock (this._VPMLock)
                    {
                        if (this._VPMType == PressureModuleType.UnKnown)
                        {
                            var fwvResult = this.GetVersion_VPM();
                            if (fwvResult.IsCorrect)
                            {
                                if (fwvResult.Result.ToUpper().Contains("CDP") || fwvResult.Result.ToUpper().Contains("PMK"))
                                    this._VPMType = PressureModuleType.CDP;
                                else if (fwvResult.Result.ToUpper().Contains("DPS-EX") || fwvResult.Result.ToUpper().Contains("DS"))
                                    this._VPMType = PressureModuleType.DPSEX;
                                else if (fwvResult.Result.ToUpper().Contains("DPS"))
                                    this._VPMType = PressureModuleType.DPS100;
                                else
                                    this._VPMType = PressureModuleType.UnKnown;
                            }
                        }
                    }
                }
                return this._VPMType;
            }
        }

        // Lazy construction for the VPM slot. The object is kept after its first creation.
        public ConSTBaseDevice FW_VPM
        {
            get
            {
                if (this._VPM == null)
                {
                    lock (this._VPMLock)
                    {
                        if (this._VPM == null)
                        {
                            if (this.VPMType == PressureModuleType.CDP)
                                this._VPM = new CDP(base.CommInstance);
                            else if (this.VPMType == PressureModuleType.CDPH)
                                this._VPM = new CDP(base.CommInstance);
                            else if (this.VPMType == PressureModuleType.DPS100)
                                this._VPM = new DPSBase(base.CommInstance);
                            else if (this.VPMType == PressureModuleType.DPSEX)
                                this._VPM = new DPSEXBase(base.CommInstance);
                            else
                                this._VPM = new Devices.ConSTBaseDevice(base.CommInstance);

                            this._VPM.Prefix = @"DIAGnostic:FW:PRESsure:MODule ";
                            // The VPM module is addressed as 132.
                            this._VPM.Address = 132;
                        }
                    }
                }
                return this._VPM;
            }
        }

        #endregion VPM模块。

        #region BPM模块。

        // No device query is made here. The first access sets CDP, so after that BPMType never
        // returns UnKnown.
        public PressureModuleType BPMType
        {
            get
            {
                if (this._BPMType == PressureModuleType.UnKnown)
                {
                    lock (this._BPMLock)
                    {
                        if (this._BPMType == PressureModuleType.UnKnown)
                        {
                            // BPM不可判断，所以只能采取硬设置。
                            this._BPMType = PressureModuleType.CDP;
                        }
                    }
                }
                return this._BPMType;
            }
        }

        // Because BPMType is always CDP, the first branch always applies, and the BPM sub-device
        // is a CDP object.
        public ConSTBaseDevice FW_BPM
        {
            get
            {
                if (this._BPM == null)
                {
                    lock (this._BPMLock)
                    {
                        if (this._BPM == null)
                        {
                            if (this.BPMType == PressureModuleType.CDP)
                                this._BPM = new CDP(base.CommInstance);
                            else if (this.BPMType == PressureModuleType.CDPH)
                                this._BPM = new CDP(base.CommInstance);
                            else if (this.BPMType == PressureModuleType.DPS100)
                                this._BPM = new DPSBase(base.CommInstance);
                            else if (this.BPMType == PressureModuleType.CDPR)
                                this._BPM = new CDP(base.CommInstance);
                            else if (this.BPMType == PressureModuleType.DPSEX)
                                this._BPM = new DPSEXBase(base.CommInstance);
                            else
                                this._BPM = new Devices.ConSTBaseDevice(base.CommInstance);

                            this._BPM.Prefix = @"DIAGnostic:FW:PRESsure:MODule ";
                            // The BPM module is addressed as 133.
                            this._BPM.Address = 133;
                        }
                    }
                }
                return this._BPM;
            }
        }

        #endregion BPM模块。
        #endregion 组件管理。

        #region MPC.1.MPCBase

        // Sends the same query as GetVersion, but InnerGetiVersion turns the reply into a
        // structured iVersion instead of returning the raw text.
        public iResponse<iVersion> GetiVersion()
        {
            var fwvCmd = "DIAGnostic:VERSion?"; // 02-20-00-R01S02
            return this.InnerGetiVersion(fwvCmd);
        }

        // Returns the version reply as plain text, with no parsing.
        public iResponse<string> GetVersion()
        {
            var fwvCmd = "DIAGnostic:VERSion?"; // 02-20-00-R01S02
            return this.InnerGetString(fwvCmd);
        }

        public iResponse<string> GetDevType()
        {
            var devtypecmd = "DIAGnostic:MODel?"; // NP243_CA
            return this.InnerGetString(devtypecmd);
        }

        // The type text is appended after a single space as given, with no quoting or checks.
        // OnExecuteCheckError decides whether the write counts as successful.
        public iResponse SetDevType(string type)
        {
            var devtypecmd = "DIAGnostic:MODel " + type; // NP243_CA
            return this.OnExecuteCheckError(devtypecmd);
        }

        // Reads the serial number from the device. The SN property set in ConstructDefaultInfo is
        // not updated.
        public iResponse<string> GetSerialNumber()
        {
            var devsncmd = "DIAGnostic:IDN?";
            return this.InnerGetString(devsncmd);
        }

        // The code is appended after a single space as given, the same as in SetDevType.
        public iResponse SetSerialNumber(string code)
        {
            var cmd = "DIAGnostic:IDN " + code;
            return this.OnExecuteCheckError(cmd);
        }

        // Only the first reply line is used. new Guid throws FormatException on text that is not a
        // GUID, rather than making the handler return false.
        public iResponse<Guid> GetDevGuid()
        {
            var guidcmd = "DIAGnostic:GUID?";
            AnalyseReturnValueHandler<Guid> handler = delegate(string[] returnValue, out Guid value)
                {
                    value = new Guid(returnValue[0]);
                    return true;
                };

            return this.OnExecute<Guid>(handler, guidcmd);
        }

        public iResponse SetDevGuid(string guid)
        {
            var cmd = "DIAGnostic:GUID " + guid;
            return this.OnExecuteCheckError(cmd);
        }

        // Only the first reply line is parsed.
        public iResponse<System.DateTime> GetManufactureDate()
        {
            var mfrdatecmd = "DIAGnostic:HOST? MfrDate"; //2008/06/24
            AnalyseReturnValueHandler<DateTime> handler = delegate(string[] returnValue, out DateTime value)
                {
                    // DateTime.Parse follows the current culture, so how the slash-separated reply
                    // is read depends on the host's regional settings.
                    value = DateTime.Parse(returnValue[0]);
                    return true;
                };

            return this.OnExecute<DateTime>(handler, mfrdatecmd);
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            // The invariant culture makes the "/" in the format a literal slash, so the command
            // text does not depend on the host locale. Month and day are zero-padded to two
            // digits.
            var cmd = "DIAGnostic:HOST MfrDate," + date.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse<System.DateTime> GetSystemDateTime()
        {
            var cmd_rdate = "SYSTem:DATE?";
            var cmd_rtime = "SYSTem:TIME?";
            AnalyseReturnValueHandler<DateTime> handler = delegate(string[] returnValue, out DateTime value)
                {
                    var cmd = "SYSTem:DATE?";
                    // Removes any echoed command text and surrounding CR/LF, leaving
                    // comma-separated year, month and day.
                    var line1 = returnValue[0].Replace(cmd, string.Empty).Trim().Trim('\r', '\n').Trim();

                    var dates = line1.Split(',');

                    cmd = "SYSTem:TIME?";
                    var line2 = returnValue[1].Replace(cmd, string.Empty).Trim().Trim('\r', '\n').Trim();
                    var times = line2.Split(',');
                    // int.Parse throws on non-numeric parts, and the DateTime constructor throws
                    // on out-of-range values. Either one ends parsing with an exception rather
                    // than a false return.
                    var result = new DateTime(
                        int.Parse(dates[0]),
                        int.Parse(dates[1]),
                        int.Parse(dates[2]),
                        int.Parse(times[0]),
                        int.Parse(times[1]),
                        int.Parse(times[2]));
                    value = result;
                    return true;
                };
            // The 2 given with the two commands matches the two reply lines the handler indexes.
            // Changing the number of commands means changing both.
            return this.OnExecute<DateTime>(handler, 2, cmd_rdate, cmd_rtime);
        }

        // Sends the date and then the time as two commands. The fields are written without zero
        // padding, so a time of fourteen hours, five minutes and nine seconds becomes "SYSTem:TIME
        // 14,5,9".
        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            var cmd_sdate = "SYSTem:DATE " + dateTime.Year.ToString() + "," + dateTime.Month.ToString() + "," + dateTime.Day.ToString();
            var cmd_stime = "SYSTem:TIME " + dateTime.Hour.ToString() + "," + dateTime.Minute.ToString() + "," + dateTime.Second.ToString();
            return this.OnExecuteCheckError(cmd_sdate, cmd_stime);
        }

        // Reads the current lock state first and writes only when it differs. A correct state
        // reply is returned as-is, so the caller gets the query response and no command is sent.
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            var results = new List<iResult>();

            iResponse statusResult;
            var cmdPara = string.Empty;
            if (state == OpenCloseState.Open)
            {
                // 设备解锁就是0， 我们打开就是解锁。     
                statusResult = this.IsKeyboardUnlocked();
                // Any failure of the state query, whether a mismatch or a communication error,
                // falls through to the write.
                if (statusResult.IsCorrect) return statusResult;
                cmdPara = "0";
                results.AddRange(statusResult.Content);
            }
            else if (state == OpenCloseState.Close)
            {
                // 设备锁住就是1， 我们锁住就是关闭。
                statusResult = this.IsKeyboardLocked();
                if (statusResult.IsCorrect) return statusResult;
                cmdPara = "1";
                results.AddRange(statusResult.Content);
            }
            else
            {
                // Any OpenCloseState other than Open or Close is rejected with Fault4000, before
                // anything is sent.
                return new iResponse(results, iErrorCode.Fault4000);
            }

            // The returned response reflects only this write. The state-query results gathered
            // above are not passed into it.
            var cmd = "SYSTem:KLOCk " + cmdPara;
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse LockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return this.SetKeyboardState(OpenCloseState.Open);
        }

        // Variant that writes the lock command directly, without first reading the lock state.
        public iResponse SetKeyboardState_ACal(OpenCloseState state)
        {
            string cmdPara;
            if (state == OpenCloseState.Open)
            {
                // 设备解锁就是0， 我们打开就是解锁。     
                cmdPara = "0";
            }
            else if (state == OpenCloseState.Close)
            {
                // 设备锁住就是1， 我们锁住就是关闭。
                cmdPara = "1";
            }
            else
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }

            var cmd = "SYSTem:KLOCk " + cmdPara;
            // The result of the send is not inspected.
            this.ExetuteNonQuery(cmd);

            // Always reports success with an empty result list, whatever the device replied.
            return new iResponse(new List<iResult>(), true, iErrorCode.Empty);
        }

        // Follows the same pattern as SetKeyboardState: it reads the buzzer state first and
        // returns that response unchanged when the state already matches.
        public iResponse SetBuzzerState(OpenCloseState state)
        {
            var results = new List<iResult>();

            iResponse statusResult;
            var cmdPara = string.Empty;
            if (state == OpenCloseState.Open)
            {
                // 设备开就是0， 我们打开就是开。     
                statusResult = this.IsBuzzerOpen();
                // A correct reply from the state query ends the method here, with no write.
                if (statusResult.IsCorrect)
                    return statusResult;
                cmdPara = "0";
                results.AddRange(statusResult.Content);
            }
            else if (state == OpenCloseState.Close)
            {
                // 设备关闭就是1， 我们关闭就是关闭。
                statusResult = this.IsBuzzerClose();
                if (statusResult.IsCorrect) return statusResult;
                cmdPara = "1";
                results.AddRange(statusResult.Content);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            // The buzzer is switched through the GPIO14 output line, using the "0" or "1" chosen
            // above.
            var cmd = "OUTPut:GPIO14 " + cmdPara;
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse OpenBuzzer()
        {
            return this.SetBuzzerState(OpenCloseState.Open);
        }

        public iResponse CloseBuzzer()
        {
            return this.SetBuzzerState(OpenCloseState.Close);
        }

        // Takes the text before the first comma of the first reply line. Enum.Parse is
        // case-sensitive and throws ArgumentException if that text is not a Languages member name.
        public iResponse<Data.Common.Languages> GetLanguage()
        {
            var cmd = "DISPlay:LANGuage?";
            AnalyseReturnValueHandler<Languages> handler = delegate(string[] returnValue, out Languages value)
                {
                    value = (Languages)Enum.Parse(typeof(Languages), returnValue[0].Split(',')[0]);
                    return true;
                };

            return this.OnExecute<Languages>(handler, cmd);
        }

        // Only ConST and Telveria are accepted. Any other value returns Fault4000 without sending.
        public iResponse SetDeviceBootLogo(Data.MPC.CompanyName Company)
        {
            var results = new List<iResult>();

            string cmdPara = string.Empty;
            if (Company == Data.MPC.CompanyName.ConST)
                cmdPara = "CONST";
            else if (Company == Data.MPC.CompanyName.Telveria)
                cmdPara = "TELVERIA";
            else
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }

            var cmd = "DIAGnostic:LOGO " + cmdPara;
            // Unlike the other setters, this one goes through InnerSetParameter, with "OK" given
            // alongside the command, instead of OnExecuteCheckError.
            return this.InnerSetParameter("OK", cmd);
        }

        // Reads the current language through GetLanguage and skips the write when it already
        // matches. That typed response is returned as a plain iResponse.
        public iResponse SetLanguage(Data.Common.Languages language)
        {
            var results = new List<iResult>();

            iResponse<Data.Common.Languages> statusResult;
            var cmdPara = string.Empty;
            if (language == Data.Common.Languages.Chinese)
            {
                statusResult = this.GetLanguage();
                // If GetLanguage fails or throws during parsing, the comparison is never reached
                // as a match, so the method goes on to write.
                if (statusResult.IsCorrect && statusResult.Result == Data.Common.Languages.Chinese)
                    return statusResult;
                cmdPara = "zh-CHS";
                results.AddRange(statusResult.Content);
            }
            else if (language == Data.Common.Languages.English)
            {
                statusResult = this.GetLanguage();
                if (statusResult.IsCorrect && statusResult.Result == Data.Common.Languages.English) return statusResult;
                cmdPara = "en-US";
                results.AddRange(statusResult.Content);
            }
            else
            {
                return new iResponse(results, iErrorCode.Fault4000);
            }
            // The command takes a culture-style code ("zh-CHS" or "en-US"), not the enum name that
            // GetLanguage parses.
            var cmd = "DISPlay:LANGuage " + cmdPara;
            return this.OnExecuteCheckError(cmd);
        }

        // Sends the standard SCPI reset command and wraps its single result, so the iResponse
        // constructor decides whether it reports success.
        public iResponse Reset()
        {
            var results = new List<iResult>();

            var iresult = this.ExetuteNonQuery("*RST");
            results.Add(iresult);

            return new iResponse(results);
        }

        // Sends SYSTem:RESet instead of *RST, and wraps the single result in the same way as
        // Reset.
        public iResponse Restart()
        {
            var results = new List<iResult>();

            var iresult = this.ExetuteNonQuery("SYSTem:RESet");
            results.Add(iresult);

            return new iResponse(results);
        }
        #endregion MPC.1.MPCBase
    }
}
