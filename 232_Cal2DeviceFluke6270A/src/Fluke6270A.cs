/*
 * Adapts a pressure controller to the Cal2 device interfaces by turning each interface call into a
 * request on a Selbera.Comm device object and converting Selbera pressures, ranges and units into
 * Cal2 MetrologyBase types. InitializeCommunication must run first to build CommSettings;
 * IDevice.Open then creates the comm object that nearly every other member dereferences. Most
 * device requests hold one shared lock, so requests from callers and from the optional polling
 * thread do not overlap. Set-point and controller ranges are kept in fields, cleared when the unit
 * changes or the device is initialized. The module-slot selection (Auto, Fast or a numbered slot)
 * decides which ranges are reported and which module InitializeDevice picks.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.DeviceInfo;
using Cal2.Device.Base.ErrorMessage;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.MeasureValue;
using System;
using System.Collections.Generic;
using System.Net;
using System.Collections.ObjectModel;

using Selbera.Comm.Core;
using Selbera.Comm.Devices.Fluke6270A;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera;

namespace Cal2.Device.Fluke6270A
{
    /// <summary>
    /// Most interface members are implemented explicitly, so code inside the class reaches them
    /// through casts such as (this as IPressureController). The module-switching and multi-range
    /// methods are public.
    /// </summary>
    [ConfigurableDevice("3000")]
    public class Fluke6270A : IMultiPressureRange, IMeasuringCapability, IPressureController, ISolutionDevice, IDevice, IDisposable, IPressureGauge, IManualSwitchMeasurePressureModule
    {
        /// <summary>
        /// These two strings are the Position values used for the Auto and Fast selections.
        /// GetCurrentMeasureModuleInfo and GetMeasureModulesInfo produce them, and SetMeasureModule
        /// compares against them with ordinal, case-sensitive string equality.
        /// </summary>
        public const string DEVICE_MEASURE_TYPE_AUTO = "AUTO";
        public const string DEVICE_MEASURE_TYPE_FAST = "FAST";

        /// <summary>
        /// Holds this same object typed as ISolutionDevice, so the class can reach the explicitly
        /// implemented CommSettings, Enabled, IsASyncReceived and DeviceCommInstance members
        /// without writing a cast each time.
        /// </summary>
        private ISolutionDevice ISolutionDeviceInterface;
        /// <summary>
        /// Replaced by a new instance on each IDevice.Open and null until then. Members that call
        /// it before Open throw NullReferenceException.
        /// </summary>
        private Selbera.Comm.Devices.Fluke6270A.Fluke6270A _DeviceCommInstance = null;
        private PressureChannelType _PressureChannelType = PressureChannelType.GetPressure;
        private SerialPortConfig _SerialPortConfig = new SerialPortConfig();
        /// <summary>
        /// Serializes most requests to _DeviceCommInstance, so caller threads and the polling
        /// thread started by StartPostbackData send one request at a time. C# lock is reentrant, so
        /// a locked member such as SetTargetPressure can read SetPointRange, which locks again, on
        /// the same thread without blocking.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Filled on the first read that yields a range and then returned as is. No member of this
        /// class sets it back to null.
        /// </summary>
        private Cal2.MetrologyBase.PressureRange _RatedRange = null;
        /// <summary>
        /// Holds the last result of ControllerRanges, which clears and rebuilds it on every read.
        /// </summary>
        private Cal2.MetrologyBase.PressureRange[] _ControllerRanges;
        /// <summary>
        /// Set-point limits read from the device only while this is null. SetPressureControllerUnit
        /// and InitializeDevice clear it so the next read queries the device again.
        /// </summary>
        private Cal2.MetrologyBase.PressureRange _SetPointRange = null;
        private List<ISolutionDevice> _ISubDevices;
        private ISolutionDevice _HostDevice;
        private Cal2.Device.Interfaces.DeviceDataReceivedHandler _OnInstrumentComm;
        private DeviceInfoBase _DeviceInfo = new DeviceInfoBase("Fluke6270A");
        private System.Threading.Thread SyncDataUploadThread;
        /// <summary>
        /// Polling period in milliseconds, passed straight to Thread.Sleep by the loop in
        /// StartPostbackData.
        /// </summary>
        private int _SyncReceiveInterval = 300;
        private CommSettings _CommSettings;
        /// <summary>
        /// True while the async DataReceived handler is registered. While it is set,
        /// StartPostbackData and StopDataRecieve return at once.
        /// </summary>
        private bool _IsASyncReceived;
        private bool _IsHandlingAsyncMessage;
        private ObservableCollection<CommunicationMode> _commModes = new ObservableCollection<Device.Communications.CommunicationMode>() { CommunicationMode.SerialPort, CommunicationMode.Network };
        private string MemoryStr = string.Empty;

        public Fluke6270A()
        {
            ISolutionDeviceInterface = this;
            // Loads the saved serial settings under the device name. InitializeCommunication then
            // has baud rate, data bits, stop bits and parity even when its configuration carries
            // no SerialPortConfig.
            _SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("Fluke6270A");
        }

        Cal2.MetrologyBase.PressureRange[] IPressureController.ControllerRanges
        {
            get
            {
                lock (_lock)
                {
                    // The cache is cleared before querying. Any failed or empty reply below
                    // therefore makes the property return null instead of the previous ranges.
                    _ControllerRanges = null;
                    iResponse<ModuleSlot> response = _DeviceCommInstance.GetSelectedModuleSlot();
                    if (response.IsCorrect)
                    {
                        // In Auto or Fast selection, every installed module with a non-empty range
                        // contributes one rounded range, in the order the device lists them.
                        // Example: modules of 0–2 MPa and 0–7 MPa give a two-element array.
                        if (response.Result == ModuleSlot.Auto || response.Result == ModuleSlot.Fast)
                        {
                            iResponse<IEnumerable<ModuleSlotInfo>> resp = _DeviceCommInstance.GetInstalledModuleSlots();
                            if (resp.IsCorrect && resp.Result != null)
                            {
                                List<Cal2.MetrologyBase.PressureRange> ranges = new List<Cal2.MetrologyBase.PressureRange>();
                                foreach (var x in resp.Result)
                                {
                                    if (!x.Range.IsEmpty()) ranges.Add(RangeValueRound(x.Range));
                                }
                                _ControllerRanges = ranges.ToArray();
                            }
                        }
                        else
                        {
                            // With a fixed slot, only the module returned by GetModuleSlot(-1) is
                            // reported, as a one-element array.
                            iResponse<ModuleSlotInfo> resp = _DeviceCommInstance.GetModuleSlot(-1);
                            if (resp.IsCorrect && resp.Result != null && !resp.Result.Range.IsEmpty())
                            {
                                this._ControllerRanges = new MetrologyBase.PressureRange[1];
                                this._ControllerRanges[0] = RangeValueRound(resp.Result.Range);
                            }
                        }
                    }
                }
                return _ControllerRanges;
            }
        }

        Cal2.MetrologyBase.PressureRange IPressureController.RatedRange
        {
            get
            {
                // Merges all controller ranges into one span, from the lowest Down to the highest
                // Up, and skips null entries. If ControllerRanges is null or empty, the result is
                // null and is not kept, so the next read tries again.
                if (_RatedRange == null)
                {
                    Cal2.MetrologyBase.PressureRange[] ranges = (this as IPressureController).ControllerRanges;
                    Cal2.MetrologyBase.PressureRange range = null;

                    if (ranges != null && ranges.Length > 0)
                    {
                        if (ranges[0] != null) range = new Cal2.MetrologyBase.PressureRange(ranges[0].Down, ranges[0].Up);
                        for (int i = 1; i < ranges.Length; i++)
                        {
                            if (ranges[i] != null)
                            {
                                if (range == Cal2.MetrologyBase.PressureRange.Empty) range = new Cal2.MetrologyBase.PressureRange(ranges[i].Down, ranges[i].Up);
                                if (ranges[i].Down < range.Down) range.Down = ranges[i].Down;
                                if (ranges[i].Up > range.Up) range.Up = ranges[i].Up;
                            }
                        }
                    }
                    // Only Up is raised by 5 percent. Example: ranges -0.1–2 and 0–7 merge to
                    // -0.1–7, which becomes -0.1–7.35 in the merged range's unit.
                    if (range != null && !range.IsEmpty()) range = new Cal2.MetrologyBase.PressureRange(range.Down.P, range.Up.P * 1.05, range.Unit);

                    _RatedRange = range;
                }
                return _RatedRange;
            }
        }

        Cal2.MetrologyBase.PressureRange IPressureController.SetPointRange
        {
            get
            {
                lock (_lock)
                {
                    // A failed device read leaves the cache null, which SetTargetPressure turns
                    // into a SetPointRangeIsNull exception.
                    if (_SetPointRange == null)
                    {
                        iResponse<Selbera.Domain.Mechanics.PressureRange> resp1 = _DeviceCommInstance.GetPressureRange();
                        if (resp1.IsCorrect)
                        {
                            _SetPointRange = RangeValueRound(resp1.Result);
                        }
                    }
                    return _SetPointRange;
                }
            }
        }

        bool IPressureController.GetSetPointLimitsState()
        {
            lock (_lock)
            {
                // Always reports true. Taking the lock only means the call waits for any request
                // already in progress.
                return true;
            }
        }

        Cal2.MetrologyBase.PressureRange[] IPressureController.InvalidRange
        {
            // Always an empty array, so the invalid-range loop in SetTargetPressure never rejects
            // a value.
            get { return new Cal2.MetrologyBase.PressureRange[0]; }
        }

        bool IPressureController.IsControlMode()
        {
            lock (_lock)
            {
                // A failed read counts as not being in control mode.
                iResponse<Selbera.Comm.Data.Common.PressureControlMode> readMode = _DeviceCommInstance.GetPressureControlMode();
                if (readMode.IsCorrect)
                {
                    return readMode.Result == Selbera.Comm.Data.Common.PressureControlMode.Control;
                }
                return false;
            }
        }

        bool IPressureController.SetMeasureMode()
        {
            lock (_lock)
            {
                iResponse resp = _DeviceCommInstance.ChangeToPressureMeasure();
                if (resp.IsCorrect)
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
                iResponse resp = _DeviceCommInstance.ChangeToPressureControl();
                if (resp.IsCorrect)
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
                // Only sends the vent command. GetVentPressure below returns Pressure.Empty rather
                // than a reading.
                iResponse resp = _DeviceCommInstance.ChangeToPressureVent();
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        Cal2.MetrologyBase.Pressure IPressureController.GetVentPressure()
        {
            return Cal2.MetrologyBase.Pressure.Empty;
        }

        bool IPressureController.Zero()
        {
            lock (_lock)
            {
                // Same device command as IPressureGauge.Zero.
                iResponse resp = _DeviceCommInstance.PressureZero();
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        bool IPressureController.SetTargetPressure(Cal2.MetrologyBase.Pressure pressure)
        {
            // In test mode the value is neither checked nor sent, and success is reported.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            // A value strictly between the bounds of any invalid range would throw
            // SetPointNotInInputRange. InvalidRange is empty here, so this loop does nothing.
            Cal2.MetrologyBase.PressureRange[] invalidRanges = (this as IPressureController).InvalidRange;
            if (invalidRanges != null)
            {
                for (int i = 0; i < invalidRanges.Length; i++)
                {
                    if (pressure > invalidRanges[i].Down && pressure < invalidRanges[i].Up)
                    {
                        throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.SetPointNotInInputRange);
                    }
                }
            }

            Cal2.MetrologyBase.PressureRange range = (this as IPressureController).SetPointRange;
            if (range != null)
            {
                // A target of zero is accepted even outside the set-point range. Example: with a
                // range of 0.1–10 MPa, 0 and 5 pass, and 12 throws SetPointNotInSetPointRange.
                if (pressure.P != 0 && (pressure < range.Down || pressure > range.Up))
                {
                    throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.SetPointNotInSetPointRange);
                }
            }
            else
            {
                throw new Exceptions.PressureControllerSetPressureException(Exceptions.PressureControllerSetPressureException.ControlExceptionType.SetPointRangeIsNull);
            }

            // All checks above run outside the lock; only the conversion and the send are locked.
            lock (_lock)
            {
                Selbera.Domain.Mechanics.Pressure value = Selbera.Domain.Mechanics.Pressure.Empty;
                value.Value = pressure.P;
                // PressureUnit.Parse receives the caller's unit text (SUnit), so that text must be
                // a unit Selbera can parse.
                value.Unit = Selbera.Domain.Mechanics.PressureUnit.Parse(pressure.SUnit);
                iResponse resp = _DeviceCommInstance.SetTargetPressure(value);
                return resp.IsCorrect;
            }
        }

        Cal2.MetrologyBase.PressureRange IPressureController.GetSlewrateRange()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.PressureRange> resp = _DeviceCommInstance.GetPressureRateRange();
                if (resp.IsCorrect)
                {
                    // Both bounds are divided by 60, so callers see rates 60 times smaller than
                    // the device reports. Example: a device range of 6–600 becomes 0.1–10 in the
                    // same unit. A failed read returns PressureRange.Empty.
                    double low = resp.Result.LowerValue / 60;
                    double up = resp.Result.UpperValue / 60;
                    string unit = resp.Result.Unit.ToString();
                    return new Cal2.MetrologyBase.PressureRange(low, up, unit);
                }
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        bool IPressureController.SetPressureControllerUnit(string unit)
        {
            lock (_lock)
            {
                iResponse res = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (res.IsCorrect)
                {
                    // On success the controller and set-point caches are dropped, so their next
                    // reads fetch fresh values from the device. _RatedRange is left as it is.
                    _ControllerRanges = null;
                    _SetPointRange = null;
                    return true;
                }
                return false;
            }
        }

        MetrologyBase.SlewRateType IPressureController.SlewRateType
        {
            get { return Cal2.MetrologyBase.SlewRateType.OnlyNumber; }
        }

        bool IPressureController.SetMaxSlewrateValue()
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange r = Selbera.Domain.Mechanics.PressureRange.Empty;
                iResponse<Selbera.Domain.Mechanics.PressureRange> resp = _DeviceCommInstance.GetPressureRateRange();
                if (resp.IsCorrect)
                {
                    r = resp.Result;
                }

                // A failed or empty rate-range read returns false without sending anything.
                if (r.IsEmpty()) return false;

                // Sends the device's own upper bound unchanged, with no factor of 60, because both
                // the bound and the command are in device terms.
                iResponse res = _DeviceCommInstance.SetPressureRate(r.Upper);
                return res.IsCorrect;
            }
        }

        /// <summary>
        /// 设置压力变化率值
        /// </summary>
        /// <param name="value">测试值</param>
        /// <returns>成功返回true，失败返回false</returns>
        bool IPressureController.SetSlewrateValue(Cal2.MetrologyBase.Pressure value)
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange r = Selbera.Domain.Mechanics.PressureRange.Empty;
                iResponse<Selbera.Domain.Mechanics.PressureRange> resp = _DeviceCommInstance.GetPressureRateRange();
                if (resp.IsCorrect)
                {
                    r = resp.Result;
                }

                if (r.IsEmpty()) return false;

                // Null, empty or NaN input returns false. This check runs after the rate range has
                // already been read from the device.
                if (value == null || value.IsEmpty() || double.IsNaN(value.P)) return false;

                // Multiplies the caller's rate by 60 to convert it into device terms, the inverse
                // of the division in GetSlewrateRange and GetPressureRate. The unit is parsed from
                // the caller's unit name.
                Selbera.Domain.Mechanics.Pressure v = new Selbera.Domain.Mechanics.Pressure(value.P * 60, Selbera.Domain.Unit.Parse(value.Unit.Name));

                // Out-of-range values are clamped, not rejected. Example: with a device range of
                // 6–600, a caller value of 0.05 becomes 3 and is raised to 6, and a value of 20
                // becomes 1200 and is lowered to 600.
                if (!r.Contains(v))
                {
                    if (v < r.Lower)
                    {
                        v = r.Lower;
                    }
                    else if (v > r.Upper)
                    {
                        v = r.Upper;
                    }
                }

                iResponse res = _DeviceCommInstance.SetPressureRate(v);
                return res.IsCorrect;
            }
        }

        bool IPressureController.SetSlewrate(Cal2.MetrologyBase.SlewRateMode mode)
        {
            lock (_lock)
            {
                Selbera.Domain.Mechanics.PressureRange r = Selbera.Domain.Mechanics.PressureRange.Empty;
                iResponse<Selbera.Domain.Mechanics.PressureRange> resp = _DeviceCommInstance.GetPressureRateRange();
                if (resp.IsCorrect)
                {
                    r = resp.Result;
                }

                if (r.IsEmpty()) return false;

                Selbera.Domain.Mechanics.Pressure value = Selbera.Domain.Mechanics.Pressure.Empty;
                // Max and Min send the device bounds. Middle sends (Upper - Lower) / 2 in the
                // range's unit, so 6–600 gives 297. Any other mode leaves Pressure.Empty, which is
                // still sent.
                switch (mode)
                {
                    case SlewRateMode.Max:
                        value = r.Upper;
                        break;
                    case SlewRateMode.Middle:
                        value = new Selbera.Domain.Mechanics.Pressure((r.UpperValue - r.LowerValue) / 2.0, r.Unit);
                        break;
                    case SlewRateMode.Min:
                        value = r.Lower;
                        break;
                }


                iResponse res = _DeviceCommInstance.SetPressureRate(value);
                return res.IsCorrect;
            }
        }

        /// <summary>
        /// 设置压力类型: G-表压
        /// </summary>
        bool IPressureController.SetPressureType(PressureSensorType sensorType)
        {
            lock (_lock)
            {
                // G maps to Gauge, D to Anolicon and A to Absolute. Any other sensor type keeps
                // the value -1 cast to PressureType, and that value is still sent to the device.
                PressureType pt = (PressureType)(-1);
                if (sensorType == PressureSensorType.G)
                {
                    pt = PressureType.Gauge;
                }
                else if (sensorType == PressureSensorType.D)
                {
                    pt = PressureType.Anolicon;
                }
                else if (sensorType == PressureSensorType.A)
                {
                    pt = PressureType.Absolute;
                }

                iResponse resp = _DeviceCommInstance.SetPressureType(pt);
                if (resp.IsCorrect)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 获取压力类型
        /// </summary>
        PressureSensorType IPressureController.GetPressureType()
        {
            lock (_lock)
            {
                iResponse<PressureType> resp = _DeviceCommInstance.GetPressureType();
                if (resp.IsCorrect)
                {
                    // Only Gauge and Absolute map back. A failed read or any other reply,
                    // including Anolicon, gives Unknow.
                    if (resp.Result == PressureType.Gauge) return PressureSensorType.G;
                    if (resp.Result == PressureType.Absolute) return PressureSensorType.A;
                }

                return PressureSensorType.Unknow;
            }
        }

        Cal2.MetrologyBase.Pressure IPressureController.GetTargetPressure()
        {
            lock (_lock)
            {
                iResponse<Selbera.Domain.Mechanics.Pressure> resp = _DeviceCommInstance.GetTargetPressure();
                if (resp.IsCorrect)
                {
                    // Value and unit text are copied into a Cal2 pressure. A failed read gives
                    // Pressure.Empty.
                    double value = resp.Result.Value;
                    string unit = resp.Result.Unit.ToString();
                    return new Cal2.MetrologyBase.Pressure(value, unit);
                }
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        PressureControllerMeasureValue IPressureController.GetPressureControllerLiveData()
        {
            lock (_lock)
            {
                // Test mode returns two random pressures between 0 and 1 MPa, rounded to three
                // decimals, with Control mode and without contacting the device. The generator is
                // seeded from the current millisecond, so two calls within the same millisecond
                // return the same numbers.
                if (SystemTestDevice.IsTestMode)
                {
                    Random rand = new Random(DateTime.Now.Millisecond);
                    return new PressureControllerMeasureValue(new Cal2.MetrologyBase.Pressure(Math.Round(rand.NextDouble(), 3), "MPa"), new Cal2.MetrologyBase.Pressure(Math.Round(rand.NextDouble(), 3), "MPa"), null, null, true, Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control, false, false);
                }
                // These defaults are returned when the read fails: empty pressures and control
                // mode -1, which matches no named mode.
                PressureControllerMeasureValue pcmv = new PressureControllerMeasureValue(Cal2.MetrologyBase.Pressure.Empty, Cal2.MetrologyBase.Pressure.Empty, null, null,
                                    false, (Cal2.MetrologyBase.MeasureValue.PressureControlMode)(-1), false, false);
                iResponse<PressureControllerData_AllData> resp = _DeviceCommInstance.GetPressureControllerData_AllData();
                if (resp.IsCorrect)
                {
                    pcmv.TargetPressure = new Cal2.MetrologyBase.Pressure(resp.Result.TargetPressure.Value, resp.Result.TargetPressure.Unit.ToString());
                    pcmv.CurrentPressure = new Cal2.MetrologyBase.Pressure(resp.Result.CurrentPressure.Value, resp.Result.CurrentPressure.Unit.ToString());
                    pcmv.StableState = resp.Result.StableState == PressureStableState.Stable;
                    // A device mode other than Control, Measure, Vent or Zero leaves ControlMode
                    // at -1. After a correct read, IsFault and RangeChangingState are always
                    // false.
                    if (resp.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Control) pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Control;
                    else if (resp.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Measure) pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Measure;
                    else if (resp.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Vent) pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Vent;
                    else if (resp.Result.ControlMode == Selbera.Comm.Data.Common.PressureControlMode.Zero) pcmv.ControlMode = Cal2.MetrologyBase.MeasureValue.PressureControlMode.Zero;
                    pcmv.IsFault = false;
                    pcmv.RangeChangingState = false;
                }
                return pcmv;
            }
        }


        string IPressureController.GetPressureControllerUnit()
        {
            lock (_lock)
            {
                // A failed read returns string.Empty instead of a unit name.
                iResponse<Selbera.Domain.Unit> resp = _DeviceCommInstance.GetPressureUnit();
                if (resp.IsCorrect)
                {
                    Selbera.Domain.Unit unit = resp.Result;
                    return unit.ToString();
                }
                return string.Empty;
            }
        }

        Cal2.MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureModuleInfo()
        {
            return null;
        }

        Cal2.MetrologyBase.PressureModuleInfo IPressureController.GetExtenalPressureStandardDeviceInfo()
        {
            return null;
        }

        #region IPressureGauge

        T IPressureController.GetPressureRate<T>()
        {
            lock (_lock)
            {
                // The default-constructed Pressure is returned unchanged when the read fails.
                Cal2.MetrologyBase.Pressure p = new MetrologyBase.Pressure();
                iResponse<Selbera.Domain.Mechanics.Pressure> resp = _DeviceCommInstance.GetPressureRate();
                if (resp.IsCorrect)
                {
                    // The device rate is divided by 60, as in GetSlewrateRange. The unit is looked
                    // up from the Selbera unit's display text.
                    p.P = resp.Result.Value / 60;
                    p.Unit = Cal2.MetrologyBase.Unit.GetUnit(resp.Result.Unit.Display);
                }
                // The Pressure is cast through object, so T must be Pressure or a type it derives
                // from or implements. Any other T throws InvalidCastException.
                return (T)(object)p;
            }
        }

        void IPressureGauge.SetPressureChannel(PressureChannelType channelType)
        {
            _PressureChannelType = channelType;
        }

        Cal2.MetrologyBase.Pressure IPressureGauge.GetPressure()
        {
            lock (_lock)
            {
                // Also called once per cycle by the polling thread in StartPostbackData. A failed
                // read yields Pressure.Empty, which is still forwarded to listeners.
                iResponse<Selbera.Domain.Mechanics.Pressure> resp = _DeviceCommInstance.GetPressure();
                if (resp.IsCorrect)
                {
                    double value = resp.Result.Value;
                    string unit = resp.Result.Unit.ToString();
                    return new Cal2.MetrologyBase.Pressure(value, unit);
                }
                return Cal2.MetrologyBase.Pressure.Empty;
            }
        }

        Cal2.MetrologyBase.PressureRange IPressureGauge.GetPressureRange()
        {
            lock (_lock)
            {
                // Reports the range of the module from GetModuleSlot(-1), rounded to three
                // decimals. Unlike ControllerRanges, it does not list all modules when Auto or
                // Fast is selected.
                iResponse<ModuleSlotInfo> resp = _DeviceCommInstance.GetModuleSlot(-1);
                if (resp.IsCorrect)
                {
                    return RangeValueRound(resp.Result.Range);
                }
                return Cal2.MetrologyBase.PressureRange.Empty;
            }
        }

        bool IPressureGauge.SetPressureUnit(string unit)
        {
            lock (_lock)
            {
                // Sends the same device command as IPressureController.SetPressureControllerUnit,
                // but leaves the cached controller and set-point ranges in place.
                iResponse resp = _DeviceCommInstance.SetPressureUnit(Selbera.Domain.Mechanics.PressureUnit.Parse(unit));
                if (resp.IsCorrect)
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
                iResponse resp = _DeviceCommInstance.PressureZero();
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        Cal2.MetrologyBase.PressureAccuracy IPressureGauge.GetPressureAccuracy()
        {
            return null;
        }

        #endregion

        public MultiPressureRange GetMultiPressureRange()
        {
            lock (_lock)
            {
                MultiPressureRange inputRange = new MultiPressureRange();
                // Returns one rounded range per installed module with a non-empty range. A failed
                // query returns an empty MultiPressureRange rather than null.
                iResponse<IEnumerable<ModuleSlotInfo>> resp = _DeviceCommInstance.GetInstalledModuleSlots();
                if (resp.IsCorrect && resp.Result != null)
                {
                    foreach (var x in resp.Result)
                    {
                        if (!x.Range.IsEmpty()) inputRange.Ranges.Add(RangeValueRound(x.Range));
                    }
                }
                return inputRange;
            }
        }

        #region ISolutionDevice

        string ISolutionDevice.DeviceID
        {
            get { return "Fluke6270A"; }
        }

        List<ISolutionDevice> ISolutionDevice.ISubDevices
        {
            get { return _ISubDevices; }
            set { _ISubDevices = value; }
        }

        ISolutionDevice ISolutionDevice.HostDevice
        {
            get { return _HostDevice; }
            set { _HostDevice = value; }
        }

        bool ISolutionDevice.IsExist()
        {
            lock (_lock)
            {
                // Asks the comm object directly, so Open must have run first.
                return _DeviceCommInstance.IsExist();
            }
        }

        DeviceInfoBase ISolutionDevice.DeviceInfo
        {
            get { return _DeviceInfo; }
            set { _DeviceInfo = value; }
        }

        bool ISolutionDevice.HasError
        {
            get { return false; }
        }

        DeviceErrorMessageCollection ISolutionDevice.ErrorMsgList
        {
            // A new collection is built on every read, so anything added to it is not kept.
            get { return new DeviceErrorMessageCollection(1); }
        }

        string ISolutionDevice.GetDeviceCode()
        {
            lock (_lock)
            {
                // This read and the two that follow each return string.Empty when the device reply
                // is not correct.
                Selbera.Comm.Devices.iResponse<string> resp = _DeviceCommInstance.GetSerialNumber();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceType()
        {
            lock (_lock)
            {
                Selbera.Comm.Devices.iResponse<string> resp = _DeviceCommInstance.GetDevType();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                return string.Empty;
            }
        }

        string ISolutionDevice.GetDeviceVersion()
        {
            lock (_lock)
            {
                iResponse<string> resp = _DeviceCommInstance.GetVersion();
                if (resp.IsCorrect)
                {
                    return resp.Result;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        bool ISolutionDevice.InitializeDevice(DeviceInitializationArgument argument)
        {
            // Only runs that need IPressureController change the device; any other argument
            // returns true at once.
            if (argument.ContainInterface(typeof(IPressureController)))
            {
                // Both caches are dropped here because the pressure type and the selected module
                // may change below.
                _ControllerRanges = null;
                _SetPointRange = null;

                // Absolute is requested only for A; G, D and any other type configure gauge. If
                // the device refuses, the localized communication-failed text is logged with the
                // method name and initialization fails.
                MetrologyBase.PressureSensorType sType = MetrologyBase.PressureSensorType.G;
                if (argument.PressureType == MetrologyBase.PressureSensorType.A) sType = MetrologyBase.PressureSensorType.A;
                if (!(this as IPressureController).SetPressureType(sType))
                {
                    Cal2Logger.Instance.Info(string.Format(
                        Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_MODULE_TESTPROGRAME_COMMUNICATEFAILED"),
                        "SetPressureType()"));
                    return false;
                }

                // Module matching happens only when a fixed slot is selected. Auto or Fast
                // selection is left as it is.
                iResponse<ModuleSlot> _response = _DeviceCommInstance.GetSelectedModuleSlot();
                if (_response.Result != ModuleSlot.Auto && _response.Result != ModuleSlot.Fast)
                {
                    ModuleSlotInfo slotInfo = _DeviceCommInstance.GetModuleSlot(-1).Result;
                    if (slotInfo != null && slotInfo.Range != null && !slotInfo.Range.IsEmpty())
                    {
                        // The required range is the UUT range, or the lower and upper set points
                        // when both are given. Example: a UUT range of 0–10 MPa with set points 0
                        // and 6 gives 0–6.
                        Selbera.Domain.Mechanics.PressureRange range = argument.UUTPressureRange.ToSelbera();
                        if (argument.LowerSetPoint != null && argument.UpperSetPoint != null) range = new Selbera.Domain.Mechanics.PressureRange(argument.LowerSetPoint.ToSelbera(), argument.UpperSetPoint.ToSelbera());
                        if (slotInfo.Range.Contains(range))
                        {
                        }
                        else
                        {
                            // If the current module cannot cover the range, the first installed
                            // module that can is selected. No command is sent when that module is
                            // already current. Example: current 0–2 MPa, required 0–5, modules 0–2
                            // and 0–7 switch to the 0–7 module. If no module covers the range, the
                            // slot stays unchanged and initialization still returns true.
                            IEnumerable<ModuleSlotInfo> list = _DeviceCommInstance.GetInstalledModuleSlots().Result;
                            if (list != null)
                            {
                                foreach (var x in list)
                                {
                                    if (x != null && x.Range.Contains(range))
                                    {
                                        if (slotInfo.Postion != x.Postion)
                                        {
                                            _DeviceCommInstance.SetSelectedModuleSlot(x.Postion);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 锁定键盘
        /// </summary>
        bool ISolutionDevice.LockKeyboard(bool isLock)
        {
            lock (_lock)
            {
                // Locking sends the Close keyboard state, and unlocking sends Open.
                iResponse resp = _DeviceCommInstance.SetKeyboardState(isLock ? OpenCloseState.Close : OpenCloseState.Open);
                if (resp.IsCorrect)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 去故障模式
        /// </summary>
        bool ISolutionDevice.LostTrouble()
        {
            return true;
        }

        bool ISolutionDevice.Reset()
        {
            lock (_lock)
            {
                return true;
            }
        }

        event DeviceDataReceivedHandler ISolutionDevice.OnInstrumentComm
        {
            add { _OnInstrumentComm += value; }
            remove { _OnInstrumentComm -= value; }
        }

        int ISolutionDevice.SyncReceiveInterval
        {
            get
            {
                return _SyncReceiveInterval;
            }
            set { _SyncReceiveInterval = value; }
        }

        void ISolutionDevice.StartPostbackData()
        {
            lock (_lock)
            {
                // Polling is skipped while the async handler is registered. The field check allows
                // only one thread until StopDataRecieve clears it.
                if ((this as IDevice).IsASyncReceived) return;
                if (SyncDataUploadThread == null)
                {
                    // Each cycle sleeps first and then reads the pressure, so the first value
                    // arrives after one interval. _SyncReceiveInterval is read again on every
                    // pass, so a new interval applies from the next cycle. GetPressure takes the
                    // lock on this thread, and the result is passed to listeners as a one-item
                    // list. The loop never ends on its own.
                    SyncDataUploadThread = new System.Threading.Thread(() =>
                    {
                        while (true)
                        {
                            System.Threading.Thread.Sleep(_SyncReceiveInterval);
                            MetrologyBase.Pressure p = (this as IPressureGauge).GetPressure();
                            if (_OnInstrumentComm != null)
                            {
                                _OnInstrumentComm.Invoke(this, new List<MeasureValueBase> { p });
                            }
                        }
                    });
                    // Marked as a background thread so it does not keep the process alive at exit.
                    SyncDataUploadThread.IsBackground = true;
                    SyncDataUploadThread.Start();
                }
            }
        }

        void ISolutionDevice.StopDataRecieve()
        {
            lock (_lock)
            {
                // Skipped while the async handler is registered. Otherwise the thread is aborted
                // and the field cleared, so StartPostbackData can create a new one.
                if ((this as IDevice).IsASyncReceived) return;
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

        ObservableCollection<CommunicationMode> ISolutionDevice.SupportCommModes
        {
            get { return _commModes; }
        }

        CommunicationMode ISolutionDevice.DefaultCommMode
        {
            get { return CommunicationMode.SerialPort; }
        }

        void ISolutionDevice.InitializeCommunication(CommunicationConfiguration config)
        {
            // Serial mode uses the SerialPortConfig in config when one is given, and keeps the
            // settings loaded in the constructor otherwise. The port name always comes from
            // config.
            if (config.CommunicationMode == CommunicationMode.SerialPort)
            {
                if (config.SerialPortConfig != null)
                {
                    _SerialPortConfig = config.SerialPortConfig;
                }
                ISolutionDeviceInterface.CommSettings = new SerialPortCommSettings(config.SerialPort,
                _SerialPortConfig.Baudrate,
                _SerialPortConfig.DataBits,
                _SerialPortConfig.StopBits,
                _SerialPortConfig.Parity);
            }
            else if (config.CommunicationMode == CommunicationMode.Network)
            {
                // IPAddress.Parse and int.Parse throw FormatException for malformed address or
                // port text, and nothing here catches it. Communication modes other than serial
                // and network leave CommSettings unchanged.
                ISolutionDeviceInterface.CommSettings = new SocketCommSettings(IPAddress.Parse(config.IPAddress), int.Parse(config.Port), true, 10000);
            }
        }

        bool ISolutionDevice.IsMeetTestRequirements(DeviceInitializationArgument args)
        {
            return true;
        }

        bool ISolutionDevice.AsOneTypeOf(Type type)
        {
            // Only the controller and gauge interfaces are claimed; any other type returns false.
            if (type == typeof(IPressureController)) return true;
            else if (type == typeof(IPressureGauge)) return true;
            return false;
        }

        bool ISolutionDevice.AsDeviceHost(string deviceID)
        {
            return false;
        }
        #endregion

        #region IDevice

        int IDevice.DeviceAddress
        {
            get { return 255; }
        }

        bool IDevice.SupportDeviceAddress
        {
            get { return false; }
        }

        /// <summary>
        /// Does nothing, consistent with SupportDeviceAddress returning false.
        /// </summary>
        void IDevice.SetDeviceAddress(int deviceAddress)
        {
        }

        bool IDevice.SupportConfigUsbLocation
        {
            get { return false; }
        }

        BaseDevice IDevice.DeviceCommInstance
        {
            get { return _DeviceCommInstance; }
        }

        CommSettings IDevice.CommSettings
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
        /// 打开设备
        /// </summary>
        bool IDevice.Open()
        {
            // Open needs CommSettings from InitializeCommunication. This exception is thrown
            // before the try block, so it reaches the caller instead of being logged and turned
            // into false.
            if (ISolutionDeviceInterface.CommSettings == null)
            {
                throw new Exceptions.MissingCommSettingException("please set communication parameter before connecting");
            }

            try
            {
                // A still-connected previous instance is closed before the field is replaced, so
                // its connection is not left open.
                if (_DeviceCommInstance != null && _DeviceCommInstance.Connected) _DeviceCommInstance.Close();
                _DeviceCommInstance = new Selbera.Comm.Devices.Fluke6270A.Fluke6270A(ISolutionDeviceInterface.CommSettings);
                // RetryCount must be set here because each Open builds a new comm object.
                _DeviceCommInstance.RetryCount = 2;
                return _DeviceCommInstance.Open();
            }
            catch (Exception exp)
            {
                // Any exception from building or opening the connection is logged and reported as
                // false.
                Cal2Logger.Instance.Exception(exp);
                return false;
            }
        }

        void IDevice.OnBeforeClose()
        {

        }

        void IDevice.Close()
        {
            // Needs a prior Open, since it calls the comm object directly.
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

        public int VentWaitSeconds
        {
            get { return 3; }
        }

        void IDevice.RegisterAsyncReceivedHandler()
        {
            // The flag is set before subscribing, and from then on StartPostbackData and
            // StopDataRecieve return without acting.
            _IsASyncReceived = true;
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived += CommInstance_DataReceived;
        }

        private void CommInstance_DataReceived()
        {
            // Incoming data is ignored while the device is disabled, after unregistering, or while
            // a previous message is still being handled.
            if (!ISolutionDeviceInterface.Enabled) return;
            if (!ISolutionDeviceInterface.IsASyncReceived) return;
            if (ISolutionDeviceInterface.IsHandlingAsyncMessage) return;
            try
            {
                // The busy flag is cleared in finally, so an exception during handling cannot
                // leave it set.
                _IsHandlingAsyncMessage = true;
            }
            catch (Exception e)
            {
                Cal2Logger.Instance.Exception(e);
            }
            finally
            {
                _IsHandlingAsyncMessage = false;
            }
        }

        void IDevice.UnRegisiterAsyncReceivedHandler()
        {
            // Unsubscribes first and then clears the flag. Any call already under way then fails
            // the IsASyncReceived check in the handler.
            ISolutionDeviceInterface.DeviceCommInstance.CommInstance.DataReceived -= CommInstance_DataReceived;
            _IsASyncReceived = false;
        }
        #endregion

        void IDisposable.Dispose()
        {
            // Stops the polling thread before disposing the comm object, so the loop is no longer
            // querying it. Disposing needs Open to have run, because it goes through
            // _DeviceCommInstance.
            if (SyncDataUploadThread != null)
            {
                SyncDataUploadThread.Abort();
                SyncDataUploadThread = null;
            }

            _DeviceCommInstance.CommInstance.Dispose();
        }
        /// <summary>
        /// 用户接口界面中的量程信息，该量程信息应该在多驱动量程切换的时候动态改变
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface
        {
            get { return typeof(IPressureGauge); }
        }

        #region IManualSwitchMeasurePressureModule

        /// <summary>
        /// 获取当前测量模块的名称
        /// Pos:None或者Slot
        /// </summary>
        public Cal2.MetrologyBase.SwitchableMeasureModuleInfo GetCurrentMeasureModuleInfo()
        {
            lock (_lock)
            {
                // A failed read, a missing module or an empty range returns this blank info
                // object.
                SwitchableMeasureModuleInfo info = new SwitchableMeasureModuleInfo();
                iResponse<ModuleSlotInfo> resp = _DeviceCommInstance.GetModuleSlot(-1);
                if (resp.IsCorrect && resp.Result != null && !resp.Result.Range.IsEmpty())
                {
                    iResponse<ModuleSlot> respSlot = _DeviceCommInstance.GetSelectedModuleSlot();
                    if (respSlot.IsCorrect)
                    {
                        // Position is the module's slot number as text, replaced by AUTO or FAST
                        // when that selection is active. The value can then be passed straight
                        // back to SetMeasureModule.
                        string position = resp.Result.Postion.ToString();
                        if (respSlot.Result == ModuleSlot.Auto) position = DEVICE_MEASURE_TYPE_AUTO;
                        else if (respSlot.Result == ModuleSlot.Fast) position = DEVICE_MEASURE_TYPE_FAST;
                        info = new SwitchableMeasureModuleInfo()
                        {
                            Name = resp.Result.Name,
                            Position = position,
                            Range = RangeValueRound(resp.Result.Range),
                            SerialNumber = resp.Result.SerialNumber,
                        };
                    }
                }
                return info;
            }

        }

        /// <summary>
        /// 获取所有可用的测量模块
        /// Pos:None或者Auto或者Fast或者Pos1-2
        /// </summary>
        public List<SwitchableMeasureModuleInfo> GetMeasureModulesInfo()
        {
            lock (_lock)
            {
                List<SwitchableMeasureModuleInfo> list = new List<SwitchableMeasureModuleInfo>();
                ModuleSlot current = _DeviceCommInstance.GetSelectedModuleSlot().Result;
                // The AUTO and FAST entries always come first, even when no modules are installed,
                // and each is marked selected when its mode is current.
                list.Add(new SwitchableMeasureModuleInfo() { Position = DEVICE_MEASURE_TYPE_AUTO, IsSelected = current == ModuleSlot.Auto });
                list.Add(new SwitchableMeasureModuleInfo() { Position = DEVICE_MEASURE_TYPE_FAST, IsSelected = current == ModuleSlot.Fast });
                iResponse<IEnumerable<ModuleSlotInfo>> resp = _DeviceCommInstance.GetInstalledModuleSlots();
                if (resp.IsCorrect && resp.Result != null)
                {
                    foreach (var x in resp.Result)
                    {
                        // Modules with no name or an empty range are left out.
                        if (!string.IsNullOrEmpty(x.Name) && !x.Range.IsEmpty())
                        {
                            // IsSelected is true when the selected ModuleSlot, cast to int, equals
                            // this module's Postion.
                            list.Add(new SwitchableMeasureModuleInfo()
                            {
                                Name = x.Name,
                                Position = x.Postion.ToString(),
                                Range = RangeValueRound(x.Range),
                                SerialNumber = x.SerialNumber,
                                IsSelected = (int)current == x.Postion
                            });
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// 设置测量模块
        /// Pos:None或者Auto或者Fast或者Pos1-2
        /// </summary>
        /// <param name="module"></param>
        public bool SetMeasureModule(SwitchableMeasureModuleInfo module)
        {
            lock (_lock)
            {
                iResponse resp;
                // AUTO and FAST map to their own commands; any other Position is parsed as a slot
                // number.
                if (module.Position == DEVICE_MEASURE_TYPE_AUTO) resp = _DeviceCommInstance.SetAutoSelectedModuleSlot();
                else if (module.Position == DEVICE_MEASURE_TYPE_FAST) resp = _DeviceCommInstance.SetFastSelectedModuleSlot();
                else
                {
                    int slot = 1;
                    // If Position is not an integer, int.TryParse writes 0 into slot, so slot 0 is
                    // requested.
                    int.TryParse(module.Position, out slot);
                    resp = _DeviceCommInstance.SetSelectedModuleSlot(slot);
                }
                return resp.IsCorrect;
            }
        }
        #endregion

        public List<PressureModuleInfo> GetMultiMeasureModule()
        {
            lock (_lock)
            {
                // Uses the same filter as GetMeasureModulesInfo, but adds no AUTO or FAST entries
                // and no selection flags.
                List<PressureModuleInfo> list = new List<PressureModuleInfo>();
                iResponse<IEnumerable<ModuleSlotInfo>> resp = _DeviceCommInstance.GetInstalledModuleSlots();
                if (resp.IsCorrect && resp.Result != null)
                {
                    foreach (var x in resp.Result)
                    {
                        if (!string.IsNullOrEmpty(x.Name) && !x.Range.IsEmpty())
                        {
                            list.Add(new PressureModuleInfo()
                            {
                                SerialNumber = x.SerialNumber,
                                Name = x.Name,
                                Range = RangeValueRound(x.Range)
                            });
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// 获取三位小数四舍五入的数值
        /// </summary>
        private MetrologyBase.PressureRange RangeValueRound(Selbera.Domain.Mechanics.PressureRange xmasRange)
        {
            // Every range this class hands to callers passes through here. Both bounds are rounded
            // with Math.Round's default round-half-to-even rule, and the unit text is kept.
            // Example: 0–20.68427 becomes 0–20.684, and an empty input gives PressureRange.Empty.
            if (!xmasRange.IsEmpty())
            {
                double v1 = Math.Round(xmasRange.LowerValue, 3);
                double v2 = Math.Round(xmasRange.UpperValue, 3);
                return new MetrologyBase.PressureRange(v1, v2, xmasRange.Unit.ToString());
            }
            return MetrologyBase.PressureRange.Empty;
        }
    }
}
