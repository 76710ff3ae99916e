/*
 * Adapts a multifunction pressure calibrator, reached through an MPC communication object, to the
 * many device interfaces of the calibration software: pressure control and gauging, multimeter
 * readings, pressure-switch auto measurement, HART and Profibus transmitter access, a 24 V output,
 * a DO3 output used for tapping and solenoid valves, and a barometer. Nearly every member sends
 * one request to _DeviceCommInstance under the shared _lock and turns the response's IsCorrect
 * flag and Result into a bool, a Cal2 value or an Empty value. InitializeCommunication builds
 * CommSettings, and IDevice.Open must then run before other members, because it creates
 * _DeviceCommInstance. InitializeDevice reads the firmware version, gates features by version, and
 * records the UUT pressure unit that live readings and switch values are converted into. Ranges,
 * version text and external module info are cached in fields and re-read when they are cleared.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Base.Exceptions;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Others;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.Exceptions;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.MeasureValue;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Localization;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.MPC;
using Selbera.Comm.Devices;
using Selbera.Comm.HartProtocal;
using Selbera;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using PressureControlMode = Selbera.Comm.Data.Common.PressureControlMode;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;

namespace Cal2.Device.P02822
{

    /// <summary>
    /// Overrides MultimeterBase's ChangeToMeasure_* and GetMeasureValue_* members near the end of
    /// the class. Within this class they are reached through the public SetMeasureGear overloads
    /// and IMultimeter.GetMeasurementValue, which dispatch on the runtime type of the gear.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class P02822 : MultimeterBase, IPressureController, ISolutionDevice, IDevice, IDisposable, IPressureGauge, IMultimeter, IFastReadingPressure, ITapper, IPressureSwitchAutoMeasure, IHARTTransmitter, IFieldbusTransmitter, IProfibusTransmitter, I24VPower, IDriveSolenoidValve, IAutoApplyExternalPressureModuleForMeasure, IGetInnerPressureModuleInfo, ISwitchPressureModule, IMeasuringCapability, IHartProcessValue, IProfibusProcessValue, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply, IPressureBlowdown, IDigitalBarometer, IDriveCPS
    {
        #region Private Members

        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so explicitly implemented members such
        /// as CommSettings, Enabled, IsASyncReceived and DeviceCommInstance can be used without a
        /// cast. The constructor assigns it.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface = null;
        /// <summary>
        /// When true, SetTargetPressure sends the variant that ignores external pressure module
        /// limits. Only a successful SwitchToHighPressureModule sets it.
        /// SwitchToLowerPressureModule, RestorePressureModuleMode and every controller
        /// InitializeDevice set it back to false.
        /// </summary>
        private bool _EnableSetTargetPressureIgnoreExternalLimit = false;
        /// <summary>
        /// Single-entry cache filled lazily by ControllerRanges. SetPressureControllerUnit,
        /// SetPressureType and controller initialisation set it to null, so the next read asks the
        /// device again in the new unit or pressure type.
        /// </summary>
        private PressureRange[] _ControllerRanges = null;
        private List<ISolutionDevice> _ISubDevices = null;
        private ISolutionDevice _HostDevice = null;
        /// <summary>
        /// Serialises exchanges with the device. C# lock is reentrant on the same thread, so locked
        /// members that call other locked members do not deadlock. Examples are
        /// GetTransmitterDeviceInfo calling ConnectTransmitter, and GetMeasurementValue calling
        /// GetMeasureValueInner.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Value reported by IHartTransmitterRemoteComm.SupplyRemoteMode. InitializeDevice sets it
        /// to true when three conditions hold: the firmware version is known, the pressure
        /// multiplex switch is enabled, and the sub UUT type ID is 10030020. Nothing in the class
        /// sets it back to false.
        /// </summary>
        private bool _supplyRemoteMode = false;
        /// <summary>
        /// Unit text that live controller pressures and switch action pressures are converted into.
        /// It stays empty until InitializeDevice or SetPressureControllerUnit fills it.
        /// SetPressureControllerUnit writes it only while it is still empty.
        /// </summary>
        private string uutPressureUnit = string.Empty;
        /// <summary>
        /// Makes the return-to-main-form and display panel commands in InitializeDevice run only on
        /// the first controller initialisation. It is set at the end of that branch and nothing
        /// resets it.
        /// </summary>
        private bool InitializeDeviceFinished = false;
        /// <summary>
        /// GetExtenalPressureModuleInfo treats this starting model value as "not read yet" and
        /// queries the device model while the field still holds it. Once the device reports a
        /// different model, that model is kept and the query stops.
        /// </summary>
        private DeviceModel _DeviceModel = DeviceModel.UCAL_170P4;
        /// <summary>
        /// Cached external module description. GetExtenalPressureModuleInfo rebuilds it when
        /// IsUpdateExternalPressureModuleInfo is true or the cache is null.
        /// </summary>
        private PressureModuleInfo _ExtenalPressureModule = null;
        /// <summary>
        /// RatedRange computes this from ControllerRanges and keeps the result once it is non-null.
        /// </summary>
        private PressureRange _RatedRange = null;
        /// <summary>
        /// Cached control range that SetTargetPressure checks targets against. It is cleared by the
        /// same members that clear _ControllerRanges.
        /// </summary>
        private PressureRange _SetPointRange = null;
        private string MemoryStr = string.Empty;

        #endregion

        #region Method Implement of IDevice

        /// <summary>
        /// Subscribers of ISolutionDevice.OnInstrumentComm. The polling thread started by
        /// StartPostbackData invokes them once per cycle with a pressure and an electrical reading.
        /// </summary>
        private DeviceDataReceivedHandler _OnInstrumentComm = null;
        /// <summary>
        /// The MPC object that every device request goes through. It stays null until IDevice.Open
        /// creates it from CommSettings, so most members need Open to have run first. Outside Open,
        /// only Tap and StopTap test it for null.
        /// </summary>
        private MPC _DeviceCommInstance = null;

        /// <summary>
        /// Background polling thread created by StartPostbackData. StopDataRecieve and Dispose
        /// abort it and set this field to null.
        /// </summary>
        private Thread SyncDataUploadThread = null;
        /// <summary>
        /// Settings that IDevice.Open builds the MPC object from, normally assigned by
        /// InitializeCommunication. Open throws MissingCommSettingException while this is null.
        /// </summary>
        private Selbera.Comm.Core.CommSettings _CommSettings = null;

        /// <summary>
        /// True between RegisterAsyncReceivedHandler and UnRegisiterAsyncReceivedHandler. While it
        /// is true, StartPostbackData and StopDataRecieve return without touching the polling
        /// thread.
        /// </summary>
        private bool _IsASyncReceived = false;
        /// <summary>
        /// Re-entry guard for CommInstance_DataReceived: a new event is ignored while the previous
        /// one is still marked as being handled.
        /// </summary>
        private bool _IsHandlingAsyncMessage = false;


        private PressureChannelType _PressureChannelType = PressureChannelType.G;


        /// <summary>
        /// Replaces the default serial settings with the configuration saved under "P02822", which
        /// InitializeCommunication uses unless the caller supplies its own. Also lists the gears
        /// offered as a multimeter: voltage auto plus five fixed voltage ranges, current auto and
        /// switch auto. No resistance gear is listed.
        /// </summary>
        public P02822()
        {
            ISolutionDeviceInterface = this;
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P02822");
            _SupportMeasureingGearList=new List<MeasuringGearBase>
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,
                CurrentMeasuringGear.AutoRange,
                SwitchMeasuringGear.AutoRange
            };
        }


        #endregion


        #region IPressureController Members

        /// <summary>
        /// Reads the controller range once under the lock and caches it as a one-element array in
        /// the device's unit text. If the answer is not correct, the cache stays null and null is
        /// returned, so the next access asks again. Example: a reply of lower 0 and upper 2 yields
        /// a single PressureRange(0, 2, unit).
        /// </summary>
        PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    if (_ControllerRanges == null)
                    {
                        var res = _DeviceCommInstance.GetPressureRange();
                        if (res.IsCorrect)
                        {
                            _ControllerRanges = new PressureRange[1];
                            _ControllerRanges[0] = new PressureRange(
                                res.Result.LowerValue,
                                res.Result.UpperValue,
                                res.Result.Unit.ToString()
                                );
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        /// <summary>
        /// Widens the upper end of the first controller range by 5 percent and keeps the lower end
        /// and unit. Example: 0 to 2 becomes 0 to 2.1. A null or empty range is stored as null, so
        /// the calculation is retried on the next access. This getter takes no lock itself; only
        /// the ControllerRanges read inside it locks.
        /// </summary>
        PressureRange IPressureController.RatedRange
        {
            get
            {
                if (_RatedRange == null)
                {
                    var ranges = (this as IPressureController).ControllerRanges;
                    PressureRange range = null;
                    if (ranges == null || ranges.Length == 0)
                        range = null;
                    else
                        range = ranges[0];
                    if (range != null && !range.IsEmpty())
                    {
                        range = new PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);
                    }
                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        /// <summary>
        /// Lazily caches the control range under the lock. SetTargetPressure throws OverRanage for
        /// targets outside it, and throws CannotGetValidRange while it cannot be read.
        /// </summary>
        PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    if (_SetPointRange == null)
                    {
                        var res = _DeviceCommInstance.GetPressureControlRange();
                        if (res.IsCorrect)
                        {
                            _SetPointRange = new PressureRange(res.Result.LowerValue, res.Result.UpperValue,
                                res.Result.Unit.ToString());
                        }
                    }
                }
                return _SetPointRange;
            }
        }


        /// <summary>
        /// Reports true without asking the device.
        /// </summary>
        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                return true;
            }
        }


        /// <summary>
        /// No forbidden pressure band is reported, so the band check in SetTargetPressure never
        /// throws for this device.
        /// </summary>
        PressureRange[] IPressureController.InvalidRange
        {
            get { return new PressureRange[] {}; }
        }

        /// <summary>
        /// Returns true only when the read succeeds and reports CONTROL. A failed read counts as
        /// not controlling.
        /// </summary>
        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureControlMode();
                if (result.IsCorrect)
                {
                    return result.Result == PressureControlMode.CONTROL;
                }
                return false;
            }
        }

        /// <summary>
        /// SetMeasureMode, SetControlMode and Vent each send one control mode (MEASURE, CONTROL or
        /// VENT) and return whether the device accepted the command. They do not wait for the mode
        /// to take effect.
        /// </summary>
        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.MEASURE);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetControlMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.CONTROL);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.Vent()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureControlMode(PressureControlMode.VENT);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the vent pressure in the device's unit, or Pressure.Empty when the read fails.
        /// </summary>
        Cal2.MetrologyBase.Pressure IPressureController.GetVentPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetVentPressure();
                if (result.IsCorrect)
                {
                    var value = result.Result.Value;
                    var unit = result.Result.Unit;
                    return new Cal2.MetrologyBase.Pressure(value, unit.ToString());
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Same PressureZero request as IPressureGauge.Zero; the result is true only when the
        /// device accepts it.
        /// </summary>
        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Validates the target, then sends it. In test mode it returns true without validating or
        /// sending anything. A target of exactly zero skips the set point range check. Example with
        /// a control range of 10 to 100: 0 passes, while 5 and 120 throw OverRanage. Failed
        /// validation throws; a rejected or absent device answer returns false.
        /// </summary>
        bool IPressureController.SetTargetPressure(MetrologyBase.Pressure pressure)
        {
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }
            PressureRange[] invalidRange = (this as IPressureController).InvalidRange;
            if (invalidRange != null)
            {
                for (int i = 0; i < invalidRange.Length; i++)
                {
                    // The comparisons are strict, so a target equal to a band edge is allowed.
                    if ((pressure > invalidRange[i].Down) && (pressure < invalidRange[i].Up))
                    {
                        throw new PressureControllerSetPressureException(
                            PressureControllerSetPressureException.ControlExceptionType.InvalidRange);
                    }
                }
            }
            // Reading SetPointRange may query the device. It happens before this method takes the
            // lock, and the property takes the lock itself.
            PressureRange setPointRange = (this as IPressureController).SetPointRange;
            if (setPointRange != null)
            {
                if ((pressure.P != 0.0) && ((pressure < setPointRange.Down) || (pressure > setPointRange.Up)))
                {
                    throw new PressureControllerSetPressureException(
                        PressureControllerSetPressureException.ControlExceptionType.OverRanage);
                }
            }
            else
            {
                throw new PressureControllerSetPressureException(
                    PressureControllerSetPressureException.ControlExceptionType.CannotGetValidRange);
            }
            lock (_lock)
            {
                // Converts the caller's value and unit text into the communication library's
                // pressure type; PressureUnit.Parse interprets the unit text.
                Selbera.Domain.Mechanics.Pressure tmpPressure = Selbera.Domain.Mechanics.Pressure.Empty;
                tmpPressure.Value = pressure.P;
                tmpPressure.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                Selbera.Comm.Devices.iResponse result = null;
                // The flag is set only after a successful switch to the high pressure module. In
                // that state targets are sent with the command that ignores external module
                // limits.
                if (_EnableSetTargetPressureIgnoreExternalLimit)
                {
                    result = _DeviceCommInstance.SetTargetPressureIgnoreExternalPressureModulesLimit(tmpPressure);
                }
                else
                {
                    result = _DeviceCommInstance.SetTargetPressure(tmpPressure);
                }
                if (result != null && result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the allowed rate range in the device's unit, or PressureRange.Empty when the
        /// read fails.
        /// </summary>
        PressureRange IPressureController.GetSlewrateRange()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureRateRange();
                if (result.IsCorrect)
                {
                    var lowerPressure = result.Result.LowerValue;
                    var upperPressure = result.Result.UpperValue;
                    var unit = result.Result.Unit;
                    return new PressureRange(lowerPressure, upperPressure, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// On success, the first unit set this way becomes uutPressureUnit if none was recorded
        /// yet. Both cached ranges are then cleared so they are re-read in the new unit. A rejected
        /// request leaves the caches and uutPressureUnit unchanged.
        /// </summary>
        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    if (string.IsNullOrEmpty(uutPressureUnit))
                        uutPressureUnit = unit;
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        SlewRateType IPressureController.SlewRateType
        {
            get { return SlewRateType.Pressure; }
        }

        /// <summary>
        /// Switches the device rate type to SETMAX. It takes no lock, and SetSlewrateValue calls it
        /// while already holding _lock.
        /// </summary>
        bool IPressureController.SetMaxSlewrateValue()
        {
            var rateTypeResult = _DeviceCommInstance.SetPressureRateType(PressureRateType.SETMAX);
            return rateTypeResult.IsCorrect;
        }

        /// <summary>
        /// Reads the allowed rate range, clamps the request into it, and sends it. A rate at or
        /// above the upper bound is sent as the SETMAX type rather than as a number. Example with a
        /// range of 0.1 to 10: a request of 15 is clamped to 10 and sent as SETMAX, while 0.05 is
        /// raised to 0.1 and sent as a number. An unreadable or empty range returns false and
        /// nothing is sent.
        /// </summary>
        bool IPressureController.SetSlewrateValue(MetrologyBase.Pressure value)
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange rateRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                var result = _DeviceCommInstance.GetPressureRateRange();
                if (result.IsCorrect)
                {
                    rateRange = result.Result;
                }
                if (rateRange.IsEmpty()) return false;
                // The unit is parsed from the caller's unit name, so the comparisons below use the
                // library's own unit handling.
                Selbera.Domain.Mechanics.Pressure rate = new Selbera.Domain.Mechanics.Pressure(value.P, Selbera.Domain.Unit.Parse(value.Unit.Name));
                if (!rateRange.Contains(rate))
                {
                    if (rate < rateRange.Lower)
                    {
                        rate = rateRange.Lower;
                    }
                    else if (rate > rateRange.Upper)
                    {
                        rate = rateRange.Upper;
                    }
                }
                if (rate >= rateRange.Upper)
                {
                    return (this as IPressureController).SetMaxSlewrateValue();
                }
                var setResult = _DeviceCommInstance.SetPressureRate(rate);
                return setResult.IsCorrect;
            }
        }

        /// <summary>
        /// SetMax switches the rate type. The other modes read the rate range first, and an
        /// unreadable or empty range returns false. Medium sends (upper − lower) / 2 in the range
        /// unit, and Min sends the lower bound. Example: a range of 2 to 10 sends 4 for Medium and
        /// 2 for Min.
        /// </summary>
        bool IPressureController.SetSlewrate(SlewRateMode mode)
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse rewrate = null;
                if (mode == SlewRateMode.SetMax)
                {
                    rewrate = _DeviceCommInstance.SetPressureRateType(PressureRateType.SETMAX);
                }
                else
                {
                    Selbera.Domain.Mechanics.PressureRange rateRange = Selbera.Domain.Mechanics.PressureRange.Empty;
                    var result = _DeviceCommInstance.GetPressureRateRange();
                    if (result.IsCorrect)
                    {
                        rateRange = result.Result;
                    }
                    if (rateRange.IsEmpty()) return false;
                    Selbera.Domain.Mechanics.Pressure pressureRate = Selbera.Domain.Mechanics.Pressure.Empty;
                    if (mode == SlewRateMode.Medium)
                        pressureRate = new Selbera.Domain.Mechanics.Pressure((rateRange.UpperValue - rateRange.LowerValue) / 2, rateRange.Unit);
                    else if (mode == SlewRateMode.Min)
                        pressureRate = rateRange.Lower;
                    rewrate = _DeviceCommInstance.SetPressureRate(pressureRate);
                }
                return rewrate.IsCorrect;

            }
        }

        /// <summary>
        /// Only sensor type A is sent as ABSOLUTE; every other type is sent as GAUGE. On success
        /// both cached ranges are cleared, so the next read reflects the new pressure type.
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                var tmp = PressureType.GAUGE;
                if (sensorType == PressureSensorType.A)
                    tmp = PressureType.ABSOLUTE;
                var result = _DeviceCommInstance.SetPressureType(tmp);
                if (result.IsCorrect)
                {
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the device's GAUGE, DP and ABSOLUTE to G, D and A. Any other answer, or a failed
        /// read, gives Unknow.
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureType();
                if (result.IsCorrect)
                {
                    if (result.Result == PressureType.GAUGE)
                        return PressureSensorType.G;
                    else if (result.Result == PressureType.DP)
                        return PressureSensorType.D;
                    else if (result.Result == PressureType.ABSOLUTE)
                        return PressureSensorType.A;
                    else
                        return PressureSensorType.Unknow;
                }
                return PressureSensorType.Unknow;
            }
        }

        /// <summary>
        /// Returns the stored target in the device's unit, or Pressure.Empty when the read fails.
        /// </summary>
        MetrologyBase.Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetTargetPressure();
                if (result.IsCorrect)
                {
                    var value = result.Result.Value;
                    var unit = result.Result.Unit;
                    return new Cal2.MetrologyBase.Pressure(value, unit.ToString());
                }
                return MetrologyBase.Pressure.Empty;
            }

        }

        /// <summary>
        /// Builds the whole snapshot from one all-data request. The target value is labelled with
        /// uutPressureUnit as received. The current pressure is converted from the device unit into
        /// uutPressureUnit, and SwitchConvert converts the switch action pressures the same way. If
        /// the read fails, the snapshot has Empty pressures, null electrical and switch values, an
        /// unstable state and UNKONW mode.
        /// </summary>
        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                if (SystemTestDevice.IsTestMode)
                {
                    // In test mode, target and current pressures are random values between 0 and 1
                    // MPa, rounded to three decimals. The random generator is seeded from the
                    // current millisecond, and the snapshot is marked stable and in Control mode.
                    Random ran = new Random(DateTime.Now.Millisecond); 
                    return new PressureControllerMeasureValue(new MetrologyBase.Pressure(Math.Round(ran.NextDouble(), 3), "MPa"), new MetrologyBase.Pressure(Math.Round(ran.NextDouble(), 3), "MPa"), null, null, true, MetrologyBase.MeasureValue.PressureControlMode.Control,false,false);
                }
                var result = new PressureControllerMeasureValue(MetrologyBase.Pressure.Empty, MetrologyBase.Pressure.Empty, null, null, false, MetrologyBase.MeasureValue.PressureControlMode.UNKONW, false, false);
                var allData = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (allData.IsCorrect)
                {
                    result.TargetPressure = new Cal2.MetrologyBase.Pressure(allData.Result.TargetPressure.Value, uutPressureUnit);
                    result.CurrentPressure = Cal2.MetrologyBase.Pressure.ConvertTo(new Cal2.MetrologyBase.Pressure(allData.Result.CurrentPressure.Value, allData.Result.CurrentPressure.Unit.ToString()), Cal2.MetrologyBase.Unit.GetUnit(uutPressureUnit));
                    result.CurrentElectricalValue = PhysicalQuantity.CreateRightInstance(allData.Result.ElectricalValue, allData.Result.ElectricalUnit);
                    result.CurrentSwitchValue = SwitchConvert(allData.Result.SwitchValue, MetrologyBase.Unit.GetUnit(uutPressureUnit));
                    result.StableState = (allData.Result.StableState == PressureStableState.STABLE);
                    // RANGE maps to RangeChanging. Any other device mode leaves the UNKONW mode
                    // set when the snapshot was created.
                    if (allData.Result.ControlMode == PressureControlMode.CONTROL)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (allData.Result.ControlMode == PressureControlMode.MEASURE)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (allData.Result.ControlMode == PressureControlMode.VENT)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.Vent;
                    else if (allData.Result.ControlMode == PressureControlMode.RANGE)
                        result.ControlMode = MetrologyBase.MeasureValue.PressureControlMode.RangeChanging;
                    result.IsFault = false;
                    result.RangeChangingState = false;
                }
                return result;
            }
        }



        /// <summary>
        /// Returns the device unit as text, or an empty string when the read fails.
        /// </summary>
        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureUnit();
                if (result.IsCorrect)
                {
                    var unit = result.Result;
                    return unit.ToString();
                }
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns null when the model cannot be read, and also for the one model tested next.
        /// Otherwise module info is re-read when an update is requested or nothing is cached. The
        /// re-read checks that the online query answers, then reads the serial number, then the
        /// range. A failed online query or range read clears the cache. Afterwards the update flag
        /// is set exactly when the cache is null, so a found module is served from cache until
        /// someone sets the flag again.
        /// </summary>
        PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            lock (_lock)
            {
                if (_DeviceModel == DeviceModel.UCAL_170P4)
                {
                    var mresult = _DeviceCommInstance.GetDeviceModel();
                    if (mresult.IsCorrect)
                    {
                        _DeviceModel = mresult.Result;
                    }
                    else
                    {
                        return null;
                    }

                }
                if (_DeviceModel == DeviceModel.UCAL_170P6)
                {
                    return null;
                }
                if (IsUpdateExternalPressureModuleInfo || _ExtenalPressureModule == null)
                {
                    var result = _DeviceCommInstance.IsEPMOnLine();
                    if (result.IsCorrect)
                    {
                        _ExtenalPressureModule = new PressureModuleInfo();

                        // An empty serial number returns null at once, leaving the flag update
                        // below undone.
                        var sResult = _DeviceCommInstance.FW_EPM.GetSN();
                        if (string.IsNullOrEmpty(sResult))
                            return null;
                        _ExtenalPressureModule.SerialNumber = sResult;

                        var rResult = _DeviceCommInstance.GetPressureRange_EPM();
                        if (rResult.IsCorrect)
                        {
                            _ExtenalPressureModule.Range = new PressureRange(rResult.Result.LowerValue,
                                rResult.Result.UpperValue, rResult.Result.Unit.ToString());
                        }
                        else
                        {
                            _ExtenalPressureModule = null;
                        }

                    }
                    else
                    {
                        _ExtenalPressureModule = null;
                    }
                }
                IsUpdateExternalPressureModuleInfo = _ExtenalPressureModule == null;
                return _ExtenalPressureModule;
            }

        }

        PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        /// <summary>
        /// In SETMAX mode the rate reported is the upper bound of the rate range; otherwise the
        /// numeric rate is read. If the rate type read fails, it falls through to the numeric read.
        /// The Cal2 Pressure is returned when it is a T, and default(T) otherwise. A failed range
        /// or rate read returns a default-constructed Pressure.
        /// </summary>
        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                var pressureRate = new MetrologyBase.Pressure();
                var mode = _DeviceCommInstance.GetPressureRateType();
                if (mode.IsCorrect)
                {
                    if (mode.Result == PressureRateType.SETMAX)
                    {
                        var rateRange = _DeviceCommInstance.GetPressureRateRange();
                        if (rateRange.IsCorrect)
                        {
                            pressureRate.P = rateRange.Result.UpperValue;
                            pressureRate.Unit = Cal2.MetrologyBase.Unit.GetUnit(rateRange.Result.Unit.ToString());
                        }
                        return pressureRate is T ? (T)(object)pressureRate : default(T);
                    }
                }
                var result = _DeviceCommInstance.GetPressureRate();
                if (result.IsCorrect)
                {
                    pressureRate.P = result.Result.Value;
                    pressureRate.Unit = Cal2.MetrologyBase.Unit.GetUnit(result.Result.Unit.Display);
                }
                return pressureRate is T ? (T)(object)pressureRate : default(T);
            }
        }


        #endregion

        #region IMeasureInstrument Interface

        /// <summary>
        /// The same ID keys the saved serial configuration in the constructor and the
        /// DeviceInfoBase field.
        /// </summary>
        string ISolutionDevice.DeviceID
        {
            get { return "P02822"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return this._ISubDevices; }
            set { this._ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return this._HostDevice; }
            set { this._HostDevice = value; }
        }

        /// <summary>
        /// Returns true only when the device reports one of the four models in the first test.
        /// Three other models show a localised wrong-device message box and return false; the box
        /// is shown while _lock is held. A failed read, or any other model, returns false without a
        /// message.
        /// </summary>
        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetDeviceModel();
                if (result.IsCorrect)
                {
                    if (result.Result == DeviceModel.UCAL_236P1 || result.Result == DeviceModel.UCAL_236P2 || result.Result == DeviceModel.UCAL_236P3 || result.Result == DeviceModel.UCAL_170P6)
                    {
                        return true;
                    }
                    else if (result.Result == DeviceModel.UCAL_236P10 || result.Result == DeviceModel.UCAL_236P11 || result.Result == DeviceModel.UCAL_236P12)
                    {
                        ACalMessageBox.ShowInfo(LanguageHelper.Instance.GetString("LANG_MESSAGE_ERROR"), LanguageHelper.Instance.GetString("LANG_MODULE_TESTCENTER_RETURNWRANGDEVICES"));
                        return false;
                    }
                }
                return false;
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { this._DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            get { return new DeviceErrorMessageCollection(1); }
        }


        /// <summary>
        /// GetDeviceCode and GetDeviceType pass the device's text straight through and return an
        /// empty string when the read fails.
        /// </summary>
        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetCode();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetDevType();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        #endregion
        #region Private Members
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("P02822");

        /// <summary>
        /// Firmware text cached by GetDeviceVersion, with its parsed number in _DeviceVersion.
        /// _DeviceVersion stays null when the text cannot be parsed.
        /// </summary>
        string _DeviceVersionString = null;
        System.Version _DeviceVersion = null;
        System.Version _RemoteMode_SupportedVersion = new System.Version("1.1.6.0");
        System.Version _ConST125_SupportedVersion = new System.Version("1.1.6.4");
        System.Version _EnableSetTargetPressureIgnoreExternalLimit_SupportedVersion = new System.Version("1.1.6.3");
        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                if (_DeviceVersionString == null)
                {
                    var result = _DeviceCommInstance.GetVersion();
                    if (result.IsCorrect)
                    {
                        _DeviceVersionString = result.Result;
                        if (!string.IsNullOrEmpty(_DeviceVersionString))
                        {
                            var vs = _DeviceVersionString.ToUpper().Split('V');
                            if (vs.Length == 2)
                            {
                                _DeviceVersion = new System.Version(vs[1]);
                            }
                        }
                    }
                    if (_DeviceVersionString == null)
                    {
                        _DeviceVersionString = string.Empty;
                    }
                }
                return _DeviceVersionString;
            }
        }

        /// <summary>
        /// The controller branch clears the range caches. On the first run only, it sends the
        /// device back to its main form when supported and selects a screen by UUT type. It then
        /// gates features by firmware version, detects DO drive support, records the UUT unit and
        /// resets the ignore-limit flag. The gauge or multimeter branch only records the UUT unit.
        /// Every path that returns true resets the present gear.
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            if (argument.ContainInterface(typeof(Cal2.Device.Interfaces.Pressure.IPressureController)))
            {
                _ControllerRanges = null;
                _SetPointRange = null;

                if (!InitializeDeviceFinished)
                {
                    var supportedResult = _DeviceCommInstance.SetDeviceGoBackToMainForm_Supported();
                    if (supportedResult.IsCorrect && supportedResult.Result)
                    {
                        _DeviceCommInstance.SetDeviceGoBackToMainForm_ACal();
                    }                    
                    if (argument.UUTType != null)
                    {

                        // The four UUT types listed get SCREEN_HOME; every other type gets
                        // SCREEN_INFO. Nothing is sent when UUTType is null.
                        if (argument.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_SENSOR ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_ELECTRIC_CONTACT_DIAL_PRESSURE_GAUGE ||
                        argument.UUTType.UUTTypeID == UUTTypeConstant.P_SWITCHES)
                        {
                            _DeviceCommInstance.SetDisplayPanel_ACal(DisplayPanel.SCREEN_HOME);
                        }
                        else
                        {
                            _DeviceCommInstance.SetDisplayPanel_ACal(DisplayPanel.SCREEN_INFO);
                        }
                    }
                }
                (this as ISolutionDevice).GetDeviceVersion();
                // _DeviceVersion is filled by the GetDeviceVersion call before this check. When
                // the version is null, all version gating below is skipped.
                if (_DeviceVersion != null)
                {
                    var difResult = default(int);
                    List<System.Version> minimum = new List<System.Version>();
                    if (argument.EnabledPressureMultiplexSwitch)
                        minimum.Add(_ConST125_SupportedVersion);
                    if (argument.UUTType.UUTTypeID == UUTTypeConstant.P_PRESSURE_REGULATOR)
                        minimum.Add(_EnableSetTargetPressureIgnoreExternalLimit_SupportedVersion);
                    if (minimum.Count > 0)
                    {
                        difResult = _DeviceVersion.CompareTo(minimum.Max());
                        if (difResult < 0)
                        {
                            string message = LanguageHelper.Instance.GetString("TASKIMPORTASSISTANT_CALIBRATORSOFTWAREVERSIONTOOLOW");
                            string expect = string.Format("{0}: {1}", LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_MINIMUMVERSION"), minimum.Max());
                            string current = string.Format("{0}: {1}", LanguageHelper.Instance.GetString("LANG_SOFTREGISTER_CURRENTVERSION"), _DeviceVersion);
                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine(message);
                            sb.AppendLine(expect);
                            sb.AppendLine(current);
                            argument.InitializeException = new DeviceException(this,sb.ToString());
                            return false;
                        }
                    }
                    
                    if (!_IsSupport_GetControllerDO3Mode.HasValue)
                    {
                        difResult = _DeviceVersion.CompareTo(_ConST125_SupportedVersion);
                        if (difResult < 0)
                        {
                            _IsSupport_GetControllerDO3Mode = false;
                            _ControllerDO3Mode = DO3Mode.DO3_CONTROL;
                        }
                        else
                        {
                            _IsSupport_GetControllerDO3Mode = true;
                            _IsSupport_DOTypeONDrive = true;
                        }
                    }
                    // Turns on SupplyRemoteMode for the multiplex case when the sub UUT type ID is
                    // 10030020. Any other sub type leaves the stored value as it was.
                    if (argument.EnabledPressureMultiplexSwitch)
                    {
                        if (argument.SubUUTType != null && argument.SubUUTType.UUTTypeID == 10030020)
                        {

                            _supplyRemoteMode = true;
                        }
                    }
                }
                // Runs when the version path did not decide DO drive support, for example when the
                // version is unknown or the firmware is older. It asks the device whether output 3
                // accepts the DO_DRIVE type, and anything but a correct true answer counts as
                // unsupported.
                if (!_IsSupport_DOTypeONDrive.HasValue)
                {
                    var setResult = _DeviceCommInstance.SetOutputDOType_Supported(3, DOType.DO_DRIVE);
                    if (setResult.IsCorrect&&setResult.Result)
                    {
                        _IsSupport_DOTypeONDrive = true;
                    }
                    else
                    {
                        _IsSupport_DOTypeONDrive = false;
                    }
                }
                // Takes the UUT unit only when the UUT range carries a non-empty unit; otherwise
                // the previous uutPressureUnit is kept.
                var pressureUnit = argument.UUTPressureRange;
                if (pressureUnit != null && pressureUnit.Unit!=null && pressureUnit.Unit!= Unit.Empty)
                    uutPressureUnit = pressureUnit.Unit.ToString();

                // Every controller initialisation returns to the normal set-target command, even
                // if the high module was selected earlier.
                _EnableSetTargetPressureIgnoreExternalLimit = false;
                InitializeDeviceFinished = true;
            }
            else if (argument.ContainInterface(typeof(IPressureGauge)) || argument.ContainInterface(typeof(IMultimeter)))
            {
                // Here a non-empty UUT unit replaces the stored one. An empty unit is taken only
                // while nothing is stored yet.
                var pressureUnit = argument.UUTPressureRange;
                if (pressureUnit != null && pressureUnit.Unit != null)
                {
                    if (string.IsNullOrEmpty(uutPressureUnit) || pressureUnit.Unit != Unit.Empty)
                        uutPressureUnit = pressureUnit.Unit.ToString();
                }
            }
            // GetMeasurementValue dispatches on this gear, so after initialisation readings depend
            // on the type of PluseMeasuringGear.AutoRange until SetMeasureGear picks another gear.
            _PresentMeasuringGear = PluseMeasuringGear.AutoRange;
            return true;
        }


        /// <summary>
        /// Sends Open to the keyboard state command when isLock is true and Close when it is false.
        /// Returns whether the device accepted it.
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetKeyboardState_ACal(isLock ? OpenCloseState.Open : OpenCloseState.Close);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        /// <summary>
        /// Sends the device reset request and reports whether it was accepted; cached fields are
        /// kept.
        /// </summary>
        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.Reset();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        event Cal2.Device.Interfaces.DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }
        /// <summary>
        /// Milliseconds the polling thread sleeps before each cycle, 300 by default. The field is
        /// read on every iteration, so a change takes effect on the next cycle.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        int ISolutionDevice.SyncReceiveInterval
        {
            get { return _SyncReceiveInterval; }
            set { _SyncReceiveInterval = value; }
        }

        /// <summary>
        /// Starts at most one background thread. Each cycle it sleeps, reads pressure through
        /// IPressureGauge.GetPressure and an electrical value through
        /// IMultimeter.GetMeasurementValue, and raises OnInstrumentComm with both. Each read takes
        /// _lock on its own, so polling interleaves with other device calls. Nothing happens in
        /// async receive mode or when a thread already exists.
        /// </summary>
        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                if ((this as IDevice).IsASyncReceived)
                {
                    return;
                }
                if (SyncDataUploadThread == null)
                {
                    SyncDataUploadThread = new System.Threading.Thread(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(_SyncReceiveInterval);
                            MetrologyBase.Pressure pressureValue = (this as IPressureGauge).GetPressure();    
                            PhysicalQuantity value = (this as IMultimeter).GetMeasurementValue();
                            if (_OnInstrumentComm != null)
                            {
                                // Failed reads still arrive as Empty values in this list, so
                                // subscribers always receive two entries: pressure first, then the
                                // electrical value.
                                _OnInstrumentComm(this, new List<MeasureValueBase>() { pressureValue,value });
                            }
                        }
                    });
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        /// <summary>
        /// Aborts the polling thread and sets the field to null, so StartPostbackData can create a
        /// new one. In async receive mode it returns without touching the thread.
        /// </summary>
        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                if ((this as IDevice).IsASyncReceived)
                {
                    return;
                }
                if (SyncDataUploadThread != null)
                {
                    SyncDataUploadThread.Abort();
                    SyncDataUploadThread = null;
                }
            }
        }

        bool ISolutionDevice.IsVirtualed
        {
            get { return false; }
        }


        /// <summary>
        /// Both serial and network links are offered; DefaultCommMode picks serial.
        /// </summary>
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }


        /// <summary>
        /// Default serial settings. The constructor replaces them with the saved configuration, and
        /// InitializeCommunication replaces them with a caller-supplied one.
        /// </summary>
        SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Only builds CommSettings; nothing is opened until IDevice.Open. Serial mode combines the
        /// configured port name with baud rate, data bits, stop bits and parity from the stored
        /// serial settings. Network mode parses the IP address and port text, where bad text throws
        /// FormatException, and allows up to four connect retries. Any other mode leaves
        /// CommSettings unchanged.
        /// </summary>
        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(
                   config.SerialPort,
                   _SerialPortConfig.Baudrate,
                    _SerialPortConfig.DataBits,
                   _SerialPortConfig.StopBits,
                   _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                var set = new SocketCommSettings(IPAddress.Parse(config.IPAddress),
                                                  int.Parse(config.Port), true, 2500);
                set.MaxConnectRetryCount = 4;

                ISolutionDeviceInterface.CommSettings = set;
            }
        }

        /// <summary>
        /// Rejects only one case: multimeter use with a transmitter UUT whose sub UUT type ID is
        /// not 10030010, 10030020 or 10030030. A transmitter without a sub type, or any use without
        /// IMultimeter, passes.
        /// </summary>
        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            if (args.ContainInterface(typeof(IMultimeter)))
            {                
                if (args.UUTType.UUTTypeID == UUTTypeConstant.P_TRANSMITTER &&
                     args.SubUUTType != null)
                {
                    if (args.SubUUTType.UUTTypeID == 10030010 ||
                     args.SubUUTType.UUTTypeID == 10030020 ||
                     args.SubUUTType.UUTTypeID == 10030030)
                    {
                        return true;
                    }
                    return false;
                }                
            }
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // True for exactly IPressureController, IPressureGauge and IMultimeter.
            if (type == typeof(IPressureController))
                return true;
            else if (type == typeof(IPressureGauge))
                return true;
            else if (type == typeof(IMultimeter))
                return true;
            else
                return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            // Only an exact, case-sensitive match with the one fixed host ID returns true.
            if (deviceID.Equals("Solvivia"))
                return true;
            else
                return false;
        }

        #endregion

        #region IDevice Members

        /// <summary>
        /// The address is fixed at 0xff and cannot be configured: SupportDeviceAddress is false and
        /// SetDeviceAddress ignores its argument.
        /// </summary>
        int IDevice.DeviceAddress { get { return 0xff; } }

        bool IDevice.SupportDeviceAddress { get { return false; } }

        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation { get { return false; } }

        /// <summary>
        /// Null until Open has run.
        /// </summary>
        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        Selbera.Comm.Core.CommSettings IDevice.CommSettings
        {
            get { return _CommSettings; }
            set { _CommSettings = value; }
        }

        bool IDevice.Online
        {
            get { return _DeviceCommInstance.Connected; }
        }

        bool IDevice.Enabled
        {
            get { return _DeviceCommInstance.Enabled; }
            set { _DeviceCommInstance.Enabled = value; }
        }

        /// <summary>
        /// Requires CommSettings. A connected previous instance is closed, then a new MPC is always
        /// created from the current settings with RetryCount 2 and WaitInterval 40, and opened.
        /// Exceptions from creating or opening are logged and reported as false. A false returned
        /// by Open itself is passed through.
        /// </summary>
        bool IDevice.Open()
        {
            if ((this as IDevice).CommSettings == null)
            {
                throw new MissingCommSettingException("please set communication parameter before connecting");
            }
            try
            {
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected)
                    _DeviceCommInstance.Close();

                _DeviceCommInstance = new Selbera.Comm.Devices.MPC(ISolutionDeviceInterface.CommSettings);

                _DeviceCommInstance.RetryCount = 2;
                _DeviceCommInstance.WaitInterval = 40;
                return _DeviceCommInstance.Open();
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return false;
            }
        }
        void IDevice.OnBeforeClose()
        {

        }
        /// <summary>
        /// Closes the link but keeps the instance. A later Open replaces it with a new one.
        /// </summary>
        void IDevice.Close()
        {
            _DeviceCommInstance.Close();
        }

        bool IDevice.IsASyncReceived
        {
            get { return _IsASyncReceived; }
        }

        bool IDevice.IsHandlingAsyncMessage
        {
            get { return _IsHandlingAsyncMessage; }
        }

        /// <summary>
        /// Sets the flag before subscribing, so the handler's IsASyncReceived check already passes
        /// for the first event.
        /// </summary>
        void IDevice.RegisterAsyncReceivedHandler()
        {
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }
        /// <summary>
        /// Ignores the event when the device is disabled, not in async mode, or already handling
        /// one. Otherwise it marks handling for the duration of the try block and always clears the
        /// mark in finally, so an exception cannot leave later events ignored.
        /// </summary>
        void CommInstance_DataReceived()
        {
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                _IsHandlingAsyncMessage = true;
            }
            catch (System.Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        /// <summary>
        /// Detaches the handler before clearing the flag, so no event can arrive after the flag is
        /// cleared.
        /// </summary>
        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        /// <summary>
        /// Aborts the polling thread if one exists, then disposes the underlying communication
        /// object of the MPC instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }




        #endregion

        #region IPressureGauge Members
        /// <summary>
        /// Only stores the channel type; no request is sent.
        /// </summary>
        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }

        /// <summary>
        /// Returns the pressure in the device's own unit, without converting to uutPressureUnit as
        /// the live controller data does. A failed read gives Pressure.Empty.
        /// </summary>
        MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressure();
                if (result.IsCorrect)
                {
                    var value = result.Result.Value;
                    var unit = result.Result.Unit;
                    return new Cal2.MetrologyBase.Pressure(value, unit.ToString());
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// Queries the device on every call, unlike the cached ControllerRanges, and returns
        /// PressureRange.Empty on failure.
        /// </summary>
        PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetPressureRange();
                if (result.IsCorrect)
                {
                    var lower = result.Result.LowerValue;
                    var upper = result.Result.UpperValue;
                    var unit = result.Result.Unit;
                    return new PressureRange(lower, upper, unit.ToString());
                }
                return PressureRange.Empty;
            }
        }

        /// <summary>
        /// Unlike the controller variant, a successful change clears no cached range and does not
        /// touch uutPressureUnit.
        /// </summary>
        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureGauge.Zero()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.PressureZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// No accuracy data is provided; always null.
        /// </summary>
        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }
        #endregion

        #region IMultimeter Members

        /// <summary>
        /// Filled in the constructor and returned as the same list instance on every access.
        /// </summary>
        private List<MeasuringGearBase> _SupportMeasureingGearList;
        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return _SupportMeasureingGearList; }
        }

        /// <summary>
        /// Changed only after the device accepts a new measure item in a ChangeToMeasure_*
        /// override, and by InitializeDevice.
        /// </summary>
        private MeasuringGearBase _PresentMeasuringGear = VoltageMeasuringGear.AutoRange;

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return _PresentMeasuringGear; }
        }

        /// <summary>
        /// Defaults the wire type to four-wire; only the resistance path takes a wire type.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return (this as IMultimeter).SetMeasureGear(gear, RTDWireType.Wire4);
        }

        /// <summary>
        /// Dispatches on the gear's runtime type. A null gear, or a gear of another type, returns
        /// false and nothing is sent. The present gear changes only inside the called override and
        /// only on success.
        /// </summary>
        public bool SetMeasureGear(Cal2.Device.Base.Multimeters.MeasuringGearBase gear, Cal2.DomainModel.Temperatures.RTDWireType wire)
        {
            bool isSucess = false;
            if (gear is CurrentMeasuringGear)
            {
                isSucess = ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                isSucess = ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                isSucess = ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                isSucess = ChangeToMeasure_Switch(gear);
            }
            return isSucess;
        }
        /// <summary>
        /// Current, resistance and voltage gears all end in the same GetMeasureValue request, so
        /// the reading reflects whichever measure item was last accepted. Any other gear type
        /// returns PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (_lock)
            {
                if (_PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();
                }
                else if (_PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }
                else if (_PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                }
                return PhysicalQuantity.Empty;
            }
        }
        /// <summary>
        /// Reads switch state through the all-data request. It returns null, not an empty value,
        /// when that read fails.
        /// </summary>
        Cal2.MetrologyBase.Electricity.SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (_lock)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Sends SwitchZero and reports whether the device accepted it.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SwitchZero();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region IFieldbusTransmitter Members

        /// <summary>
        /// Dispatches on transmitter type ID. 10030010 and 30002040 return true without contact,
        /// and unknown IDs return false. 10030020 uses the Hart calls and 10030030 the PA calls,
        /// with one pattern. If devices are listed, an answering info query counts as connected;
        /// otherwise the first listed device is connected. If none are listed, supply is set to
        /// APPARENT, a search is started and the list is polled.
        /// </summary>
        bool IFieldbusTransmitter.ConnectTransmitter(int transmitterTypeID,bool reConnect, CancellationTokenSource cancellationTokenSource)
        {
            lock (_lock)
            {
                var result = false;
                if (transmitterTypeID == 10030010)
                {
                    result = true;
                }
                else if (transmitterTypeID == 10030020)
                {
                    // With reConnect the device list is not read and hartDevice keeps its default.
                    // The !reConnect test comes first, so hartDevice is not dereferenced, and the
                    // search path always runs.
                    var hartDevice = default(iResponse<List<int>>);
                    if(!reConnect)
                        hartDevice = _DeviceCommInstance.GetHartDevices();
                    if (!reConnect&&hartDevice.IsCorrect && hartDevice.Result.Count > 0)
                    {
                        var resultX = _DeviceCommInstance.GetHartDeviceInfo();
                        if (resultX.IsCorrect)
                        {
                            result = true;
                        }
                        else
                        {
                            if (_DeviceCommInstance.ConnectHartDevice(hartDevice.Result[0]).IsCorrect)
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        _DeviceCommInstance.SetHartSupplyMode(Selbera.Comm.Data.Common.PowerSupplyMode.APPARENT);
                        _DeviceCommInstance.SearchHart(SearchState.START);
                        // count starts at -1 and rises after each empty poll, so the loop stops at
                        // 11, after 12 polls of 300 ms (about 3.6 s). A break leaves count at 10
                        // or lower, which the test after the loop uses to tell "found" from "timed
                        // out".
                        var count = -1;
                        do
                        {
                            Thread.Sleep(300);
                            hartDevice = _DeviceCommInstance.GetHartDevices();
                            if (hartDevice.IsCorrect && hartDevice.Result.Count > 0)
                            {
                                break;
                            }
                            count++;
                        } while (count <= 10);
                        if (count <= 10)
                        {
                            if (_DeviceCommInstance.ConnectHartDevice(hartDevice.Result[0]).IsCorrect)
                            {
                                result = true;
                                count = -1;
                                // After connecting, device info is polled every 500 ms until it
                                // answers, up to 121 attempts (about 60 s). result is already true
                                // here, so the method reports a connection whether or not the info
                                // query ever answers.
                                do
                                {
                                    Thread.Sleep(500);
                                    var infor = _DeviceCommInstance.GetHartDeviceInfo();
                                    var resultt = infor.IsCorrect;
                                    count++;
                                    if (resultt)
                                    {
                                        break;
                                    }
                                } while (count < 120);
                            }
                        }
                    }
                }
                else if (transmitterTypeID == 10030030)
                {
                    var paDevice = _DeviceCommInstance.GetPADevices();
                    if (paDevice.IsCorrect && paDevice.Result.Count > 0)
                    {
                        var resultX = _DeviceCommInstance.GetPADeviceSerialNumber();
                        if (resultX.IsCorrect)
                        {
                            result = true;
                        }
                        else
                        {
                            if (_DeviceCommInstance.ConnectPADevice(paDevice.Result[0]).IsCorrect)
                            {
                                result = true;
                            }
                        }
                    }
                    else
                    {
                        _DeviceCommInstance.SetPASupplyMode(PASupplyMode.APPARENT);
                        _DeviceCommInstance.SearchPA(SearchState.START);
                        // Same counting as the HART search but with 1000 ms sleeps, so up to 12
                        // polls (about 12 s). No info wait follows the connect.
                        var count = -1;
                        do
                        {
                            Thread.Sleep(1000);
                            paDevice = _DeviceCommInstance.GetPADevices();
                            if (paDevice.IsCorrect && paDevice.Result.Count > 0)
                            {
                                break;
                            }
                            count++;
                        } while (count <= 10);
                        if (count <= 10)
                        {
                            if (_DeviceCommInstance.ConnectPADevice(paDevice.Result[0]).IsCorrect) { 
                                result = true;
                            }
                        }
                    }
                }else if(transmitterTypeID == 30002040)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// 10030010 and 30002040 always count as online. HART counts as online when the info query
        /// answers, and PA when the serial number query answers. Unknown IDs return false.
        /// </summary>
        bool IFieldbusTransmitter.IsTransmitterOnline(int transmitterTypeID)
        {
            lock (_lock)
            {
                var result = false;
                if (transmitterTypeID == 10030010)
                {
                    result = true;
                }
                else if (transmitterTypeID == 10030020)
                {
                    var device = _DeviceCommInstance.GetHartDeviceInfo();
                    if (device.IsCorrect)
                    {
                        result = true;
                    }
                }
                else if (transmitterTypeID == 10030030)
                {
                    var device = _DeviceCommInstance.GetPADeviceSerialNumber();
                    if (device.IsCorrect)
                    {
                        result = true;
                    }

                }else if(transmitterTypeID == 30002040)
                {
                    result = true;
                }
                return result;
            }
        }

        #endregion

        #region IHARTTransmitter Members

        /// <summary>
        /// Maps the Cal2 HART IDs PV, AO and Percent to the matching process items. The LOOP ID
        /// reads the device's own electrical measurement instead. An unknown ID falls back to PV
        /// because tmp starts as PV. A failed read yields PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IHARTTransmitter.GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (_lock)
            {
                var result = PhysicalQuantity.Empty;
                var tmp = HartProcessItem.PV;
                if (hartProcessTypeID == Cal2.DomainModel.HART.PV.ID)
                {
                    tmp = HartProcessItem.PV;
                }
                else if (hartProcessTypeID == Cal2.DomainModel.HART.AO.ID)
                {
                    tmp = HartProcessItem.AnalogOut;
                }
                else if (hartProcessTypeID == Cal2.DomainModel.HART.Percent.ID)
                {
                    tmp = HartProcessItem.Percentage;
                }
                else if (hartProcessTypeID == Cal2.DomainModel.HART.LOOP.ID)
                {
                    var measureResult = _DeviceCommInstance.GetMeasureValue();
                    if (measureResult.IsCorrect)
                    {
                        result = PhysicalQuantity.CreateRightInstance(measureResult.Result.Value, measureResult.Result.Unit);
                    }
                    return result;
                }
                var infor = _DeviceCommInstance.GetHartDeviceProcessInfo(tmp);
                if (infor.IsCorrect)
                {
                    result = PhysicalQuantity.CreateRightInstance(infor.Result.Value, infor.Result.Unit);
                }
                return result;
            }
        }
        /// <summary>
        /// Accepts every parameter without contacting the device, so the parameter loop in
        /// IHartProcessValue.GetHARTProcessValue never returns early.
        /// </summary>
        bool IHARTTransmitter.SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (_lock)
            {
                return true;
            }
        }
        /// <summary>
        /// Accepts the display item without contacting the device.
        /// </summary>
        bool IHARTTransmitter.SetHartProcessDisplay(HartProcessItem item)
        {
            lock (_lock)
            {
                return true;
            }
        }

        #endregion

        #region IFieldbusTransmitter Members

        /// <summary>
        /// Connects first (reConnect false) and returns null if that fails. For 10030010 and
        /// 30002040 it returns null after connecting, because no info is read for them.
        /// </summary>
        TransmitterDeviceInfo IFieldbusTransmitter.GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (_lock)
            {
                TransmitterDeviceInfo deviceInfo = null;
                if ((this as IFieldbusTransmitter).ConnectTransmitter(transmitterTypeID, false, null))
                {
                    if (transmitterTypeID == 10030010)
                    {
                        return deviceInfo;
                    }
                    else if (transmitterTypeID == 10030020)
                    {
                        var result = _DeviceCommInstance.GetHartDeviceAllInfo();
                        if (result.IsCorrect)
                        {
                            var receives = result.Result.Split(';');
                            if (receives.Length > 2)
                            {
                                var baseInfo = receives[0].Split('|');
                                var deviceSetup = receives[1].Split('|');
                                var rangeInfo = receives[2].Split('|');
                                if (baseInfo.Length > 3 && deviceSetup.Length > 4 && rangeInfo.Length > 4)
                                {
                                    try
                                    {
                                        deviceInfo = new TransmitterDeviceInfo();
                                        deviceInfo.Tag = baseInfo[0];
                                        deviceInfo.Manufacturer = baseInfo[1];
                                        deviceInfo.Name = baseInfo[2];
                                        deviceInfo.SerialNumber = baseInfo[3];
                                        deviceInfo.Range = new PressureRange(Convert.ToDouble(rangeInfo[1]), Convert.ToDouble(rangeInfo[2]), PressureUnit.Parse(rangeInfo[0]));
                                        deviceInfo.Resolution = Convert.ToDouble(deviceSetup[4]);
                                        // Any '0' anywhere in field 4 selects Linear, so "10" does
                                        // too; otherwise Square.
                                        deviceInfo.TransferFunction = (rangeInfo[4].Contains("0")) ? TransferFunction.Linear : TransferFunction.Square;
                                    }
                                    catch
                                    {
                                        deviceInfo = null;
                                    }

                                }
                            }
                        }

                    }
                    else if (transmitterTypeID == 10030030)
                    {
                        var result = _DeviceCommInstance.GetPADeviceAllInfo();
                        if (result.IsCorrect)
                        {
                            // The PA reply needs at least six ';' sections. Section 1, split on
                            // ',', gives manufacturer (field 1) and name (field 3). Section 2 is
                            // the serial number, sections 3 and 4 are lower and upper, and section
                            // 5 is the unit. Parse failures give null.
                            var receives = result.Result.Split(';');
                            if (receives.Length > 5)
                            {
                                var deviceInstall = receives[1].Split(',');                               
                                if (deviceInstall.Length > 3)
                                {
                                    try {
                                        deviceInfo = new TransmitterDeviceInfo();
                                        deviceInfo.Name = deviceInstall[3];
                                        deviceInfo.Manufacturer = deviceInstall[1];
                                        deviceInfo.SerialNumber = receives[2];
                                        deviceInfo.Range = new PressureRange(Convert.ToDouble(receives[3]), Convert.ToDouble(receives[4]), PressureUnit.Parse(receives[5]));
                                    }
                                    catch
                                    {
                                        deviceInfo = null;
                                    }
                                }
                            }
                        }
                    }
                    else if (transmitterTypeID == 30002040)
                    {
                        return deviceInfo;
                    }
                }
                return deviceInfo;
            }
        }

        #endregion

        #region IProfibusTransmitter Members

        bool IProfibusTransmitter.IsProfibusEnabled()
        {
            (this as ISolutionDevice).GetDeviceVersion();
            var diff = _DeviceVersion == null ? 0 : _DeviceVersion.CompareTo(_IsProfibusEnable_SupportedVersion);
            if (diff<0)
            {
                return true;
            }
            lock (_lock)
            {
                var result = _DeviceCommInstance.IsProfibusEnable();
                if (result.IsCorrect && result.Result)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maps the six Cal2 Profibus IDs to PA process items; an unknown ID falls back to PRIMARY
        /// because tmp starts there. A failed read yields PhysicalQuantity.Empty.
        /// </summary>
        PhysicalQuantity IProfibusTransmitter.GetProfibusProcessValue(int profibusProcessTypeID)
        {
            lock (_lock)
            {
                var result = PhysicalQuantity.Empty;
                var tmp = PAProcessItem.PRIMARY;
                if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_PRIMARY_VALUE.ID)
                {
                    tmp = PAProcessItem.PRIMARY;

                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SENSOR_VALUE.ID)
                {
                    tmp = PAProcessItem.SENSOR;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_1.ID)
                {
                    tmp = PAProcessItem.SECONDARY1;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_TRIMMED_VALUE.ID)
                {
                    tmp = PAProcessItem.TRIM;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_SECONDARY_VALUE_2.ID)
                {
                    tmp = PAProcessItem.SECONDARY2;
                }
                else if (profibusProcessTypeID == Cal2.DomainModel.Profibus.TRANS1_STATIC_PRESS_VALUE.ID)
                {
                    tmp = PAProcessItem.STATIC;
                }
                var infor = _DeviceCommInstance.GetPADeviceProcessInfo(tmp);
                if (infor.IsCorrect)
                {
                    result = PhysicalQuantity.CreateRightInstance(infor.Result.Value, infor.Result.Unit);
                }
                return result;
            }
        }
        /// <summary>
        /// Accepts the display item without contacting the device.
        /// </summary>
        bool IProfibusTransmitter.SetProfibusProcessDisplay(int profibusProcessTypeID)
        {
            return true;
        }

        #endregion

        #region IFieldbusTransmitter Members

        /// <summary>
        /// HART sends ExitHart and PA sends ExitPA, and each reports whether the device accepted
        /// it. 10030010 and 30002040 return true, and unknown IDs return false.
        /// </summary>
        bool IFieldbusTransmitter.DisconnectTransmitter(int transmitterTypeID)
        {
            lock (_lock)
            {
                var result = false;
                if (transmitterTypeID == 10030010)
                {
                    result = true;
                }
                else if (transmitterTypeID == 10030020)
                {
                    var back = _DeviceCommInstance.ExitHart();
                    if (back.IsCorrect)
                    {
                        result = true;
                    }
                }
                else if (transmitterTypeID == 10030030)
                {
                    var back = _DeviceCommInstance.ExitPA();
                    if (back.IsCorrect)
                    {
                        result = true;
                    }
                }else if(transmitterTypeID == 30002040)
                {
                    result = true;
                }
                return result;
            }
        }

        #endregion

        #region IFastReadingPressure
        /// <summary>
        /// Stored only; no member here sends it to the device.
        /// </summary>
        int IFastReadingPressure.Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// Turns the device's quick pressure reading mode on or off and reports whether the request
        /// was accepted.
        /// </summary>
        bool IFastReadingPressure.SetFastReadingMode(bool enable)
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetQuickReadingPressureMode(enable);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The requested unit is ignored; values arrive in the device's unit.
        /// </summary>
        bool IFastReadingPressure.SetFastReadingMode(bool enable, Unit fastReadingPressureUnit)
        {
            return (this as IFastReadingPressure).SetFastReadingMode(enable);
        }

        /// <summary>
        /// Returns each buffered reading in its own device unit, in the order received. It returns
        /// null, not an empty list, when the read fails.
        /// </summary>
        List<MetrologyBase.Pressure> IFastReadingPressure.GetUnreadingPressureValue()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetMultiPressure();
                if (result.IsCorrect)
                {
                    var pressures = new List<MetrologyBase.Pressure>();
                    for (int i = 0; i < result.Result.Count; i++)
                    {
                        var pre = result.Result[i];
                        var pressure = new Cal2.MetrologyBase.Pressure(pre.Value, pre.Unit.ToString());
                        pressures.Add(pressure);
                    }
                    return pressures;
                }
                return null;
            }
        }

        /// <summary>
        /// Always returns an empty list; no timestamps are read from the device.
        /// </summary>
        List<PressureWithTimestamp> IFastReadingPressure.GetUnreadingPressureWithTimestamp(bool isEnableTimeRandom)
        {
            return new List<PressureWithTimestamp>();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Maps a Close contact state to On and Open to Off, and anything else to Unknown; the
        /// current status and both action statuses use this mapping. Both action pressures are
        /// converted from their device units into the given UUT unit. Example: a first action at
        /// 0.5 MPa with a UUT unit of kPa becomes 500 kPa.
        /// </summary>
        private Cal2.MetrologyBase.Electricity.SwitchValue SwitchConvert(Selbera.Comm.Data.Common.SwitchValue switchValue, Cal2.MetrologyBase.Unit uutPressureUnit)
        {
            var value = new Cal2.MetrologyBase.Electricity.SwitchValue();
            if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.CurrentStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                value.CurrentStatus = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.FitstActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                value.Status1 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            value.ActionPressure1 = MetrologyBase.Pressure.ConvertTo(
                new Cal2.MetrologyBase.Pressure(switchValue.FitstActionValue.ActionPressure.Value,
                    switchValue.FitstActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);
            if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Close)
                value.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.On;
            else if (switchValue.SecondActionValue.SwitchStatus == Selbera.Comm.Data.Common.OpenCloseState.Open)
                value.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Off;
            else
                value.Status2 = Cal2.MetrologyBase.Electricity.SwitchStatus.Unknown;
            value.ActionPressure2 = MetrologyBase.Pressure.ConvertTo(
                new Cal2.MetrologyBase.Pressure(switchValue.SecondActionValue.ActionPressure.Value,
                    switchValue.SecondActionValue.ActionPressure.Unit.ToString()), uutPressureUnit);
            return value;
        }
        #endregion

        #region ITapper

        /// <summary>
        /// Tapper selection is not supported; always false.
        /// </summary>
        bool ITapper.SwitchTapper(string tapperID)
        {
            return false;
        }

        /// <summary>
        /// Primary mode pulses the 24 V output: on for eachTapSecond, off, then a pause of 1 in the
        /// same unit, once per tap. Secondary mode first puts DO3 into control mode, then pulses
        /// output 3 through either the DO drive output type or the plain DO3 commands. The choice
        /// follows the support detected in InitializeDevice. Example: 3 taps of 0.5 take 3 × (0.5 +
        /// 1) = 4.5. Device answers are not checked, and this runs without _lock.
        /// </summary>
        bool ITapper.Tap(int tapCount, double eachTapSecond)
        {
            if (_DeviceCommInstance == null)
                return false;
            if ((this as ITapper).CurrentTapingMode.Equals(TappingMode.PrimaryTapMode))
            {
                for (int i = 0; i < tapCount; i++)
                {
                    _DeviceCommInstance.Set24VState(Power24VState.Open);
                    DispatcherSleeper.Sleep(eachTapSecond);
                    _DeviceCommInstance.Set24VState(Power24VState.close);
                    DispatcherSleeper.Sleep(1d);
                }
            }
            else if ((this as ITapper).CurrentTapingMode.Equals(TappingMode.SecondaryTapMode))
            {
                SetControllerDO3Mode(DO3Mode.DO3_CONTROL);
                for (int i = 0; i < tapCount; i++)
                {
                    if (_IsSupport_DOTypeONDrive.GetValueOrDefault())
                        _DeviceCommInstance.SetOutputDOType(3, DOType.DO_DRIVE);
                    else
                        _DeviceCommInstance.OpenDO3();
                    DispatcherSleeper.Sleep(eachTapSecond);
                    if (_IsSupport_DOTypeONDrive.GetValueOrDefault())
                        _DeviceCommInstance.SetOutputDOType(3, DOType.DO_OFF);
                    else
                        _DeviceCommInstance.CloseDO3();
                    DispatcherSleeper.Sleep(1d);
                }
            }
            return true;
        }

        /// <summary>
        /// Forces the tapping output off for the current mode: the 24 V output in primary mode, or
        /// output 3 in secondary mode. In secondary mode it ensures DO3 control mode first and then
        /// pauses 1.
        /// </summary>
        bool ITapper.StopTap()
        {
            if (_DeviceCommInstance == null)
                return false;
            if ((this as ITapper).CurrentTapingMode.Equals(TappingMode.PrimaryTapMode))
            {
                _DeviceCommInstance.Set24VState(Power24VState.close);
            }
            else if ((this as ITapper).CurrentTapingMode.Equals(TappingMode.SecondaryTapMode))
            {
                SetControllerDO3Mode(DO3Mode.DO3_CONTROL);
                if (_IsSupport_DOTypeONDrive.GetValueOrDefault())
                    _DeviceCommInstance.SetOutputDOType(3, DOType.DO_OFF);
                else
                    _DeviceCommInstance.CloseDO3();
                DispatcherSleeper.Sleep(1d);
            }
            return true;
        }
        private System.Version _IsProfibusEnable_SupportedVersion = new System.Version("1.1.8.1");

        public int VentWaitSeconds { get { return 3; } }
        /// <summary>
        /// Two modes built from the primary and secondary IDs and names, each with a localised
        /// description and a panel image URI. The CurrentTapingMode setter accepts only values this
        /// list reports through Contains.
        /// </summary>
        private List<TappingMode> _SupportTapingMode = new List<TappingMode>()
        {
            new TappingMode(TappingMode.PrimaryTapMode.ID, TappingMode.PrimaryTapMode.Name){ Description= LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TAPINGDEVICECONFIG_FRONTPANEL"), ImageURI="pack://application:,,,/Cal2;component/PowerSupplyMode/frontPanel.png"},
            new TappingMode(TappingMode.SecondaryTapMode.ID, TappingMode.SecondaryTapMode.Name){ Description= LanguageHelper.Instance.GetString("LANG_MODULES_TESTSOLUTION_CONFIG_TAPINGDEVICECONFIG_REARPANEL"), ImageURI="pack://application:,,,/Cal2;component/PowerSupplyMode/rearPanel.png"}
        };

        /// <summary>
        /// Secondary (DO3) tapping is the default.
        /// </summary>
        private TappingMode _CurrentTapingMode = TappingMode.SecondaryTapMode;


        List<TappingMode> ITapper.SupportTapingModeList
        {
            get { return _SupportTapingMode; }
        }

        /// <summary>
        /// The setter ignores values not in the supported list and keeps the previous mode.
        /// </summary>
        TappingMode ITapper.CurrentTapingMode
        {
            get { return _CurrentTapingMode; }
            set
            {
                if (_SupportTapingMode.Contains(value))
                    _CurrentTapingMode = value;
            }
        }

        /// <summary>
        /// Last DO3 mode known to be in effect. It starts at DO3_UNINVALID, so the first request is
        /// sent when setting the mode is supported.
        /// </summary>
        private DO3Mode _ControllerDO3Mode = DO3Mode.DO3_UNINVALID;
        /// <summary>
        /// Undecided while null. InitializeDevice sets it from the firmware version or from a
        /// probe, and readers treat null as false.
        /// </summary>
        private bool? _IsSupport_DOTypeONDrive = null;
        private bool? _IsSupport_GetControllerDO3Mode = null;
        /// <summary>
        /// Skips the request when the mode is already recorded. It sends only when the firmware
        /// supports setting the mode, and records the mode only after the device accepts it, so a
        /// failure is retried on the next call. When unsupported nothing changes, so the mode stays
        /// as InitializeDevice preset it.
        /// </summary>
        private void SetControllerDO3Mode(DO3Mode do3Mode)
        {
            if (_ControllerDO3Mode == do3Mode)
                return;
            if (_IsSupport_GetControllerDO3Mode.GetValueOrDefault())
            {
                var result = _DeviceCommInstance.SetControllerDO3Mode(do3Mode);
                if (result.IsCorrect)
                {
                    _ControllerDO3Mode = do3Mode;
                }
            }
        }
        #endregion

        #region IPressureSwitchAutoMeasure Members
        /// <summary>
        /// A NaN bound returns false and nothing is sent. Otherwise it selects switch measurement
        /// on the device, converts the range to kPa and sends the bounds in ascending order.
        /// Example: 200 to 50 kPa is sent as 50, 200, and 0.1 to 0.3 MPa as 100, 300. This
        /// device-level switch does not update _PresentMeasuringGear.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchPressureRange(PressureRange range)
        {
            lock (_lock)
            {
                if (!double.IsNaN(range.Down.P) && !double.IsNaN(range.Up.P))
                {
                    var result = _DeviceCommInstance.ChangeToMeasure_Switch();
                    if (!result.IsCorrect)
                    {
                        return false;
                    }
                    range = range.ConvertTo(MetrologyBase.PressureUnit.kPa);
                    if (range.Down.P < range.Up.P)
                    {
                        result = _DeviceCommInstance.SetSwitchAutoCalibrationPressureRange(range.Down.P, range.Up.P);
                    }
                    else
                    {
                        result = _DeviceCommInstance.SetSwitchAutoCalibrationPressureRange(range.Up.P, range.Down.P);
                    }
                    if (result.IsCorrect)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends STOP in FIXED mode.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStop()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.STOP, PressureSwitchAutoCalibrationMode.FIXED);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// Stops first so a running cycle restarts from the beginning. If the stop is rejected,
        /// false is returned and no start is sent.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStart()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.STOP, PressureSwitchAutoCalibrationMode.FIXED);
                if (!result.IsCorrect)
                {
                    return false;
                }
                result = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.START, PressureSwitchAutoCalibrationMode.FIXED);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Sends STOP_FIND in FIXED mode.
        /// </summary>
        bool IPressureSwitchAutoMeasure.SetSwitchAutoMeasureStopNarrow()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SetSwitchAutoCalibrationState(PressureSwitchAutoCalibrationState.STOP_FIND, PressureSwitchAutoCalibrationMode.FIXED);
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion
        #region I24VPower Members

        /// <summary>
        /// Switches the 24 V output without taking _lock; Tap also drives this output in primary
        /// mode.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var result = _DeviceCommInstance.Set24VState(open ? Selbera.Comm.Data.Common.Power24VState.Open : Selbera.Comm.Data.Common.Power24VState.close);
            if (result.IsCorrect)
            {
                return true;
            }
            return false;
        }

        #endregion
        #region IDriveSolenoidValve
        /// <summary>
        /// The only port offered is id 3, named "DO3". The valve methods ignore portId and always
        /// drive DO3.
        /// </summary>
        List<SolenoidValvePort> IDriveSolenoidValve.GetSolenoidValvePorts()
        {
            return new List<SolenoidValvePort>() {
                new SolenoidValvePort(){
                    Id= 3 , Name="DO3"
                }
            };
        }

        /// <summary>
        /// Returns true when the recorded DO3 mode is control afterwards, either because the device
        /// accepted the change or because InitializeDevice preset it for older firmware.
        /// </summary>
        bool IDriveSolenoidValve.InitializeSolenoidValve(int portId)
        {
            DO3Mode mode = DO3Mode.DO3_CONTROL;
            SetControllerDO3Mode(mode);
            return _ControllerDO3Mode == mode;
        }

        /// <summary>
        /// Uses the plain DO3 open command whatever the DO drive support, after ensuring DO3
        /// control mode.
        /// </summary>
        bool IDriveSolenoidValve.OpenSolenoidValve(int portId)
        {
            lock (_lock)
            {
                SetControllerDO3Mode(DO3Mode.DO3_CONTROL);
                var result = _DeviceCommInstance.OpenDO3();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the plain DO3 close command whatever the DO drive support, after ensuring DO3
        /// control mode.
        /// </summary>
        bool IDriveSolenoidValve.CloseSolenoidValve(int portId)
        {
            lock (_lock)
            {
                SetControllerDO3Mode(DO3Mode.DO3_CONTROL);
                var result = _DeviceCommInstance.CloseDO3();
                if (result.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region IGetInnerPressureModuleInfo Members

        /// <summary>
        /// Returns one entry when no exception occurs. Serial number and range stay unset when
        /// their reads come back empty or incorrect. An exception before the entry is added returns
        /// the empty list.
        /// </summary>
        List<PressureModuleInfo> IGetInnerPressureModuleInfo.GetInnerPressureModuleInfo()
        {
            lock (_lock)
            {
                var lls = new List<PressureModuleInfo>();
                try
                {
                    var info = new PressureModuleInfo();
                    var sResult = _DeviceCommInstance.FW_IPM.GetSN();
                    if (string.IsNullOrEmpty(sResult))
                    {
                    }
                    else
                        info.SerialNumber = sResult;
                    var rResult = _DeviceCommInstance.GetPressureRange_HPM();
                    if (rResult.IsCorrect)
                    {
                        info.Range = new PressureRange(rResult.Result.LowerValue,
                            rResult.Result.UpperValue, rResult.Result.Unit.ToString());
                    }

                    lls.Add(info);
                    return lls;
                }
                catch (Exception)
                {
                    return lls;
                }
            }
        }
        #endregion

        #region ISwitchPressureModule Members
        bool ISwitchPressureModule.InitialPressureModuleMode()
        {
            return true;
        }
        /// <summary>
        /// The lower module counts as present when its serial number comes back non-empty.
        /// </summary>
        bool ISwitchPressureModule.IsLowerPressureModuleExist()
        {
            lock (_lock)
            {
                string sResult = _DeviceCommInstance.FW_EPM.GetSN();

                return !string.IsNullOrEmpty(sResult);
            }
        }

        /// <summary>
        /// Selects module index 1. A response whose error code text equals "OK" also counts as
        /// success. The ignore-limit flag is cleared whatever the outcome.
        /// </summary>
        bool ISwitchPressureModule.SwitchToLowerPressureModule()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SwitchPressureModule(1);
                _EnableSetTargetPressureIgnoreExternalLimit = false;
                return (result.IsCorrect || result.ErrorCode.Code.Equals("OK"));
            }
        }

        /// <summary>
        /// Selects module index 0. Only on success does it set the flag that makes
        /// SetTargetPressure ignore external module limits.
        /// </summary>
        bool ISwitchPressureModule.SwitchToHighPressureModule()
        {
            lock(_lock)
            {
                var result = _DeviceCommInstance.SwitchPressureModule(0);
                var back =(result.IsCorrect || result.ErrorCode.Code.Equals("OK"));
                if (back)
                    _EnableSetTargetPressureIgnoreExternalLimit = true;
                return back;
            }
        }

        /// <summary>
        /// Returns the device to automatic module selection and clears the ignore-limit flag
        /// whatever the outcome; "OK" error code text also counts as success.
        /// </summary>
        bool ISwitchPressureModule.RestorePressureModuleMode()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.SwitchToAutoPressureModuleMode();
                _EnableSetTargetPressureIgnoreExternalLimit = false;
                return (result.IsCorrect || result.ErrorCode.Code.Equals("OK"));
            }
        }

        #endregion

        #region IMeasuringCapability Members
        /// <summary>
        /// Range information for display comes from the IPressureGauge side of this device.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #endregion

        #region IHartProcessValue Members

        /// <summary>
        /// Connects with reConnect true, so a fresh HART search runs every time. Each parameter
        /// then passes through SetHARTParameter, the value is read and the transmitter is
        /// disconnected. A failed connect or parameter returns Empty without disconnecting.
        /// </summary>
        PhysicalQuantity IHartProcessValue.GetHARTProcessValue(string dutId, int hartProcessTypeID, Dictionary<string, string> parameters)
        {
            var result = PhysicalQuantity.Empty;
            if (!(this as IFieldbusTransmitter).ConnectTransmitter(10030020, true, null))
            {
                return result;
            }
            foreach (var item in parameters)
            {
                if(!(this as IHARTTransmitter).SetHARTParameter(item.Key, item.Value))
                {
                    return result;
                }
            }
            result=(this as IHARTTransmitter).GetHARTProcessValue(hartProcessTypeID);
            (this as IFieldbusTransmitter).DisconnectTransmitter(10030020);
            return result;
        }

        #endregion

        #region IProfibusProcessValue Members

        /// <summary>
        /// Connects with reConnect true, waits 100 ms, reads the value and disconnects. A failed
        /// connect returns Empty without disconnecting.
        /// </summary>
        PhysicalQuantity IProfibusProcessValue.GetProfibusProcessValue(string dutId, int profibusProcessTypeID)
        {
            var result = PhysicalQuantity.Empty;
            if (!(this as IFieldbusTransmitter).ConnectTransmitter(10030030, true, null))
            {
                return result;
            }
            System.Threading.Thread.Sleep(100);
            result = (this as IProfibusTransmitter).GetProfibusProcessValue(profibusProcessTypeID);
            (this as IFieldbusTransmitter).DisconnectTransmitter(10030030);
            return result;
        }
        #endregion

        #region IHartTransmitterRemoteComm Members

        /// <summary>
        /// Set by InitializeDevice for the multiplex case.
        /// </summary>
        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get { return _supplyRemoteMode; }
        }

        /// <summary>
        /// Both supply mode properties report None.
        /// </summary>
        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            get { return Selbera.Comm.HartProtocal.PowerSupplyMode.None; }
        }

        Selbera.Comm.HartProtocal.PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get { return Selbera.Comm.HartProtocal.PowerSupplyMode.None; }
        }

        /// <summary>
        /// The communication layer's bool answer is returned directly.
        /// </summary>
        bool IHartTransmitterRemoteComm.StartRemoteMode(Selbera.Comm.HartProtocal.PowerSupplyMode supplyMode)
        {
            lock (_lock)
            {

                var result = _DeviceCommInstance.StartRemoteMode(supplyMode);
                if (result)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true without contacting the device.
        /// </summary>
        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            return true;
        }

        HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (_lock)
            {
                return _DeviceCommInstance.Polling();
            }
        }

        /// <summary>
        /// Returns null when the communication layer returns no info; otherwise it pairs the info
        /// with the identifier it was requested for.
        /// </summary>
        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(HartIdentifier identifier)
        {
            lock (_lock)
            {
                var outd = _DeviceCommInstance.GetDeviceInfo(identifier);
                if (outd != null)
                {
                    return new HartDeviceInfo(identifier, outd);
                }
            }
            return null;

        }

        /// <summary>
        /// An empty value from the device yields PhysicalQuantity.Empty; otherwise the value keeps
        /// the unit's text form.
        /// </summary>
        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item)
        {
            lock (_lock)
            {
                var result = PhysicalQuantity.Empty;

                var outd = _DeviceCommInstance.GetHARTProcessValue(identifier, item);
                if (!outd.IsEmpty())
                {
                    var unit = outd.Unit.ToString();
                    result = PhysicalQuantity.CreateRightInstance(outd.Value, outd.Unit.ToString());
                }
                return result;
            }
        }

        #endregion

        #region IPressureTransmitterAdditionalPowerSupply Members

        /// <summary>
        /// Ignores transmitterType and switches the 24 V output on.
        /// </summary>
        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            return (this as I24VPower).Open24V(true);
        }

        #endregion

        #region Private Member
        /// <summary>
        /// Starts true so the first GetExtenalPressureModuleInfo call reads the module. After each
        /// call it is true exactly when no module is cached.
        /// </summary>
        public bool IsUpdateExternalPressureModuleInfo { get; set; } = true;
        #endregion

        #region IDigitalBarometer Members

        /// <summary>
        /// The barometer counts as present whenever the online query answers correctly.
        /// </summary>
        bool IDigitalBarometer.IsExist()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.IsAtmosModuleOnline();
                return result.IsCorrect;
            }
        }

        /// <summary>
        /// SetScreenDisplay and SetBarometerUnit accept without contacting the device.
        /// </summary>
        bool IDigitalBarometer.SetScreenDisplay()
        {
            lock (_lock)
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the barometer serial number, or an empty string when the read fails.
        /// </summary>
        string IDigitalBarometer.GetSerialNumber()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetAutomSN();
                if (result.IsCorrect)
                {
                    return result.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No model is read; always an empty string.
        /// </summary>
        string IDigitalBarometer.GetModel()
        {
            lock (_lock)
            {

                return string.Empty;
            }
        }

        bool IDigitalBarometer.SetBarometerUnit(string unit)
        {
            lock (_lock)
            {
                return true;
            }
        }

        MetrologyBase.Pressure IDigitalBarometer.GetBarometerPressure()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetAtmos();
                if (result.IsCorrect)
                {
                    return result.Result.ToACal();
                }
                return MetrologyBase.Pressure.Empty;
            }
        }

        /// <summary>
        /// An unreadable or empty range yields PressureRange.Empty. Otherwise the range uses the
        /// unit's Display text.
        /// </summary>
        PressureRange IDigitalBarometer.GetBarometerRange()
        {
            lock (_lock)
            {
                var result = _DeviceCommInstance.GetATMRange();
                if (result.IsCorrect)
                {
                    if (!result.Result.IsEmpty())
                    {
                        var lower = result.Result.LowerValue;
                        var upper = result.Result.UpperValue;
                        var unit = result.Result.Unit;
                        return new PressureRange(lower, upper, unit.Display);
                    }
                }
                return PressureRange.Empty;
            }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Shared by the voltage, current and resistance readers. The device returns whatever its
        /// selected measure item measures, and the unit text chooses the PhysicalQuantity type.
        /// </summary>
        PhysicalQuantity GetMeasureValueInner()
        {
            lock(_lock)
            {
                var result = _DeviceCommInstance.GetMeasureValue();
                if (result.IsCorrect)
                {
                    return PhysicalQuantity.CreateRightInstance(result.Result.Value, result.Result.Unit);
                }
                return PhysicalQuantity.Empty;
            }
        }

        #endregion


        #region Reimplement methods of DMM类接口

        /// <summary>
        /// The 100 mV gear, matched by reference, selects VOLT_100mV. Every other voltage gear,
        /// including the fixed 1 V to 1000 V gears, selects VOLT. The gear is recorded only after
        /// the device accepts the item.
        /// </summary>
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var signal = MeasureItem.VOLT;
                if(gear==VoltageMeasuringGear.U100mV)
                {
                    signal = MeasureItem.VOLT_100mV;
                }                
                else
                {
                    signal= MeasureItem.VOLT;
                }
                var result = _DeviceCommInstance.SetMeasureItem(signal);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            return GetMeasureValueInner();
        }
        /// <summary>
        /// Test mode returns true without recording a gear. Otherwise the request is refused with
        /// false.
        /// </summary>
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            if (SystemTestDevice.IsTestMode)
                return true;
            lock (_lock)
            {                
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Any current gear selects CURR, and the gear is recorded only after the device accepts
        /// it.
        /// </summary>
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var signal = MeasureItem.CURR;
                if (gear is CurrentMeasuringGear)
                    signal = MeasureItem.CURR;
                else
                    return false;
                var result = _DeviceCommInstance.SetMeasureItem(signal);
                if (result.IsCorrect)
                {
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }

        /// <summary>
        /// Any switch gear selects SWITCH, and the gear is recorded only after the device accepts
        /// it. SetSwitchPressureRange selects the same item without recording the gear.
        /// </summary>
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (_lock)
            {
                var signal = MeasureItem.SWITCH;
                if (gear is SwitchMeasuringGear)
                    signal = MeasureItem.SWITCH;
                else
                    return false;
                var result = _DeviceCommInstance.SetMeasureItem(signal);
                if (result.IsCorrect)
                {                    
                    _PresentMeasuringGear = gear;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same all-data request as GetPressureControllerLiveData and converts through
        /// SwitchConvert into uutPressureUnit. It returns null when the read fails.
        /// </summary>
        protected override Cal2.MetrologyBase.Electricity.SwitchValue GetMeasureValue_Switch()
        {
            lock(_lock)
            {
                var value = new Cal2.MetrologyBase.Electricity.SwitchValue();
                var data = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (data.IsCorrect)
                {
                    var result = data.Result;
                    return SwitchConvert(result.SwitchValue,Unit.GetUnit(uutPressureUnit));
                }
                return null;
            }            
        }

        #endregion

    }


}
