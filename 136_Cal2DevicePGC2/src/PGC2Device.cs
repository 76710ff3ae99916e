/*
 * Adapts the device reached through Selbera.Comm.Devices.PGC2Device to the application's
 * interfaces: multimeter gear selection and readings, switch-state tracking, a 24 V output, HART
 * transmitter connection and process values, and HART remote mode. Each operation forwards to
 * DeviceCommInstance and turns its response (IsCorrect plus Result) into a bool, a
 * PhysicalQuantity or a domain object. Most calls run under the shared Lock so that device
 * exchanges do not interleave. Several of them call one another while holding it, which works
 * because C# locks are reentrant. PresentMeasuringGear, set by a successful mode change, picks the
 * path GetMeasurementValue takes, and SwitchValue keeps switch history between reads.
 */
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using System;
using System.Globalization;
using Cal2.Device.Base.Hart;
using Cal2.Device.Base.Multimeters;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Electrics;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Pressure.Transmitter;
using Cal2.Device.Interfaces.Transmitter;
using Cal2.DomainModel;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Electricity;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.HartProtocal;
using System.Collections.Generic;
using Selbera.Comm.Core;
using System.Threading;
using Selbera.Comm.Devices.Common;
using Selbera.Comm.Devices.PGC2;
using HartProcessItem = Selbera.Comm.HartProtocal.HartProcessItem;
using PowerSupplyMode = Selbera.Comm.HartProtocal.PowerSupplyMode;
using SwitchValue = Cal2.MetrologyBase.Electricity.SwitchValue;
using SwitchStatus = Cal2.MetrologyBase.Electricity.SwitchStatus;

namespace Cal2.Device.PGC2
{
    [ConfigurableDeviceAttribute("5000")]
    public class PGC2Device : PGC2Base, IMultimeter, IDisposable, I24VPower, IMeasuringCapability
        , IHARTTransmitter, IFieldbusTransmitter, IHartTransmitterRemoteComm, IPressureTransmitterAdditionalPowerSupply
    {
        /// <summary>
        /// Sets up state before any device call. It stores the self reference used for interface
        /// casts, loads serial settings by key "P22_PGC" into the base class property, and fills
        /// the list of gears offered to callers.
        /// </summary>
        public PGC2Device()
        {
            this.ISolutionDeviceInterface = this;
            base.SerialPortConfig = SerialPortConfig.LoadSerialPortConfig("P22_PGC");

            // These are the gears offered to callers. SetMeasureGear has no branch for
            // FrequencyMeasuringGear, so choosing that entry returns false. Voltage and current
            // ranges are recorded locally but reach the device only as a bare mode change.
            this.SupportMeasureingGearList = new List<MeasuringGearBase>()
            {
                VoltageMeasuringGear.AutoRange,
                VoltageMeasuringGear.U100mV,
                VoltageMeasuringGear.U1V,
                VoltageMeasuringGear.U10V,
                VoltageMeasuringGear.U100V,
                VoltageMeasuringGear.U1000V,

                ResistanceMeasuringGear.AutoRange,
                ResistanceMeasuringGear.R100ohm,
                ResistanceMeasuringGear.R1Kohm,
                ResistanceMeasuringGear.R10Kohm,
                ResistanceMeasuringGear.R100Kohm,

                CurrentMeasuringGear.AutoRange,
                CurrentMeasuringGear.I10mA,
                CurrentMeasuringGear.I100mA,
                CurrentMeasuringGear.I1A,
                CurrentMeasuringGear.I3A,

                FrequencyMeasuringGear.AutoRange,

                SwitchMeasuringGear.AutoRange,
            };
        }

        /// <summary>
        /// Holds this same object. Switch reads cast it to IPressureGauge and
        /// GetTransmitterDeviceInfo casts it to IHARTTransmitter, so those paths depend on the
        /// concrete object implementing both interfaces.
        /// </summary>
        public ISolutionDevice ISolutionDeviceInterface { get; set; }

        #region IMultimeter
        public List<MeasuringGearBase> SupportMeasureingGearList { get; set; }

        /// <summary>
        /// Starts at voltage auto range, but InitializeDevice overwrites it with
        /// PluseMeasuringGear.AutoRange. For that gear GetMeasurementValue returns
        /// PhysicalQuantity.Empty until a mode change succeeds.
        /// </summary>
        public MeasuringGearBase PresentMeasuringGear { get; set; } = VoltageMeasuringGear.AutoRange;
        /// <summary>
        /// Created lazily on the first switch read or ClearSwitchStatus, then kept between reads so
        /// that state changes can be detected. Callers receive this same instance each time.
        /// </summary>
        public SwitchValue SwitchValue { get; set; }
        #endregion

        /// <summary>
        /// Declares a property with the same name as the base class one. The settings loaded into
        /// base.SerialPortConfig in the constructor and this default instance are therefore
        /// separate objects, and code typed as PGC2Device reads this one.
        /// </summary>
        public SerialPortConfig SerialPortConfig { get; set; } = new SerialPortConfig();

        protected override string CurrentDeviceID
        {
            get { return "PGC2"; }
        }

        protected override Type DeviceCommInstanceType
        {
            // PGC2Device_S creates the same communication type; the two classes differ only in
            // device ID and serial key.
            get { return typeof(Selbera.Comm.Devices.PGC2Device); }
        }

        protected override bool InitializeDevice(DeviceInitializationArgument argument)
        {
            // Resets the gear on every initialization, before the base class runs its own setup;
            // see the default on PresentMeasuringGear.
            this.PresentMeasuringGear = PluseMeasuringGear.AutoRange;

            return base.InitializeDevice(argument);
        }

        #region Voltage
        protected override bool ChangeToMeasure_V(MeasuringGearBase gear)
        {
            // The lock covers the request/response exchange with the device and the gear update
            // together.
            lock (Lock)
            {
                // Rejects a gear of another family before any device traffic, so a failed type
                // check leaves the device mode untouched.
                if (!(gear is VoltageMeasuringGear)) { return false; }

                // The command carries no range, so U10V and AutoRange produce the same device
                // request; only PresentMeasuringGear remembers which gear was chosen.
                var rm = DeviceCommInstance.ChangeToMeasure_V();
                if (rm.IsCorrect)
                {
                    // The gear is recorded only after the device confirms, so here
                    // PresentMeasuringGear does not name a mode the device refused.
                    this.PresentMeasuringGear = gear;

                    return true;
                }

                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_V()
        {
            // Shares GetMeasureValueInner with the resistance and current reads.
            return GetMeasureValueInner();
        }

        #endregion

        #region Res
        protected override bool ChangeToMeasure_OHM(MeasuringGearBase gear, RTDWireType wireType)
        {
            // Test mode reports success without contacting the device. Outside test mode the
            // method returns false and records no gear.
            if (SystemTestDevice.IsTestMode)
            {
                return true;
            }

            lock (Lock)
            {
            }
            return false;
        }

        protected override PhysicalQuantity GetMeasureValue_OHM()
        {
            return GetMeasureValueInner();
        }
        #endregion

        #region A
        protected override bool ChangeToMeasure_A(MeasuringGearBase gear)
        {
            lock (Lock)
            {
                if (!(gear is CurrentMeasuringGear)) { return false; }

                // Current gears switch the device to its mA function; as with voltage, the
                // specific range is not sent.
                var rm = DeviceCommInstance.ChangeToMeasure_mA();
                if (rm.IsCorrect)
                {
                    this.PresentMeasuringGear = gear;

                    return true;
                }

                return false;
            }
        }

        protected override PhysicalQuantity GetMeasureValue_A()
        {
            return GetMeasureValueInner();
        }
        #endregion

        #region Switch
        protected override bool ChangeToMeasure_Switch(MeasuringGearBase gear)
        {
            lock (Lock)
            {
                if (!(gear is SwitchMeasuringGear)) { return false; }

                var rm = DeviceCommInstance.ChangeToMeasure_Switch();
                if (rm.IsCorrect)
                {
                    this.PresentMeasuringGear = gear;

                    return true;
                }

                return false;
            }
        }

        protected override SwitchValue GetMeasureValue_Switch()
        {
            lock (Lock)
            {
                // Reads the contact state. A failed exchange returns null and leaves the stored
                // history as it was.
                var rm = DeviceCommInstance.GetMeasureValue_Switch();
                if (rm.IsCorrect)
                {
                    // The instance is created even when the reading turns out Unknown, so a later
                    // read finds one.
                    if (SwitchValue == null)
                    {
                        SwitchValue = new SwitchValue();
                    }

                    // An Unknown reading yields null without touching status or pressures, so it
                    // never counts as a transition.
                    if (rm.Result == OpenCloseState.Unknown) { return null; }

                    // An open contact maps to Off, and every other non-Unknown state maps to On.
                    SwitchStatus status = rm.Result == OpenCloseState.Open ? SwitchStatus.Off : SwitchStatus.On;
                    // Status2 still Unknown is treated as the first reading: both slots take the
                    // same state and the pressure read now.
                    if (SwitchValue.Status2 == SwitchStatus.Unknown)
                    {
                        SwitchValue.Status1 = SwitchValue.Status2 = status;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2
                            = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    else if (status != SwitchValue.Status2)
                    {
                        // On a change, the old latest state and pressure move to slot 1, and the
                        // new state with the pressure at this moment fill slot 2. Example: a first
                        // Open read gives Status1 = Status2 = Off at pressure p0. A later Closed
                        // read at p1 gives Status1 = Off with p0 and Status2 = On with p1. A
                        // repeated state changes only CurrentStatus.
                        SwitchValue.Status1 = SwitchValue.Status2;
                        SwitchValue.ActionPressure1 = SwitchValue.ActionPressure2;

                        SwitchValue.Status2 = status;
                        SwitchValue.ActionPressure2 = (ISolutionDeviceInterface as IPressureGauge).GetPressure();
                    }
                    // CurrentStatus follows every valid reading, even when no transition was
                    // recorded.
                    SwitchValue.CurrentStatus = status;
                    return SwitchValue;
                }

                return null;
            }
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// This is an explicit implementation, so it runs only when called through IDisposable. It
        /// disposes the underlying communication object held by DeviceCommInstance.
        /// </summary>
        void IDisposable.Dispose()
        {
            DeviceCommInstance.CommInstance.Dispose();
        }

        #endregion

        #region IMultimeter 成员

        List<MeasuringGearBase> IMultimeter.SupportMeasureingGearList
        {
            get { return this.SupportMeasureingGearList; }
        }

        MeasuringGearBase IMultimeter.PresentMeasuringGear
        {
            get { return this.PresentMeasuringGear; }
        }

        /// <summary>
        /// Dispatches on the gear family set by the last successful mode change. Switch, frequency
        /// and pulse gears fall through to PhysicalQuantity.Empty; switch readings go through
        /// GetSwitchValue instead.
        /// </summary>
        PhysicalQuantity IMultimeter.GetMeasurementValue()
        {
            lock (Lock)
            {
                if (this.PresentMeasuringGear is CurrentMeasuringGear)
                {
                    return GetMeasureValue_A();
                }
                else if (this.PresentMeasuringGear is ResistanceMeasuringGear)
                {
                    return GetMeasureValue_OHM();
                }
                else if (this.PresentMeasuringGear is VoltageMeasuringGear)
                {
                    return GetMeasureValue_V();
                }
                else
                    return PhysicalQuantity.Empty;
            }
        }

        SwitchValue IMultimeter.GetSwitchValue()
        {
            lock (Lock)
            {
                return GetMeasureValue_Switch();
            }
        }

        /// <summary>
        /// Resets the history so the next switch read is handled as a first reading, and creates
        /// the instance if no read has happened yet. Both branches return true.
        /// </summary>
        bool IMultimeter.ClearSwitchStatus()
        {
            lock (Lock)
            {
                if (SwitchValue == null)
                {
                    SwitchValue = new SwitchValue();
                }
                else
                {
                    SwitchValue.ClearStatus();
                }
                return true;
            }
        }

        /// <summary>
        /// Defaults to four-wire, which is passed on only for resistance gears.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear)
        {
            return this.SetMeasureGear(gear, RTDWireType.Wire4);
        }
        /// <summary>
        /// Routes by gear family to the matching ChangeToMeasure method without taking Lock itself;
        /// each of those methods takes it. A gear of any other family, or null, leaves rtn false
        /// and sends nothing.
        /// </summary>
        public bool SetMeasureGear(MeasuringGearBase gear, RTDWireType wire)
        {
            bool rtn = false;
            if (gear is CurrentMeasuringGear)
            {
                rtn = this.ChangeToMeasure_A(gear);
            }
            else if (gear is VoltageMeasuringGear)
            {
                rtn = this.ChangeToMeasure_V(gear);
            }
            else if (gear is ResistanceMeasuringGear)
            {
                rtn = this.ChangeToMeasure_OHM(gear, wire);
            }
            else if (gear is SwitchMeasuringGear)
            {
                rtn = this.ChangeToMeasure_Switch(gear);
            }

            return rtn;
        }

        #endregion

        #region 24V


        /// <summary>
        /// Runs without taking Lock. It maps true to Power24VState.On and false to Off, and returns
        /// only whether the device's response was correct.
        /// </summary>
        bool I24VPower.Open24V(bool open)
        {
            var rm = DeviceCommInstance
                .Set24VState(open ? Power24VState.On : Power24VState.Off);

            if (rm.IsCorrect) { return true; }

            return false;
        }
        #endregion

        #region IMeasuringCapability
        /// <summary>
        /// Tells callers to look up range display information through IPressureGauge.
        /// </summary>
        Type IMeasuringCapability.DisplayRangeInfoInterface { get { return typeof(IPressureGauge); } }

        #endregion

        #region IFieldbusTransmitter

        /// <summary>
        /// Holds Lock for the whole call. A HART connection that must search first can sleep up to
        /// about 36 s while scanning plus 3.5 s while waiting for the link, and every other locked
        /// call on this object waits meanwhile.
        /// </summary>
        public new bool ConnectTransmitter(int transmitterTypeID, bool reConnect,
            CancellationTokenSource cancellationTokenSource)
        {
            lock (Lock)
            {
                bool rtn = false;
                // IDs other than the four listed leave rtn false, including 10030040, which
                // IsTransmitterOnline does list. The listed non-HART types report success without
                // device traffic.
                switch (transmitterTypeID)
                {
                    case 10030010://HARTDevice:AI_HART
                        rtn = true;
                        break;
                    case 10030020://HARTDevice
                        // HART access needs the Loop electricity function, so the current function
                        // is read first and set to Loop if it differs. If that first read fails,
                        // the method returns false.
                        var r3 = DeviceCommInstance.GetElectricityFunction();
                        if (r3.IsCorrect)
                        {
                            if (DeviceCommInstance.GetElectricityFunction().Result.MeasureItem != MeasureItem.Loop)
                                DeviceCommInstance.
                                    SetElectricityFunction(new Selbera.Comm.Devices.PGC2.MeasureStruct()
                                    {
                                        MeasureItem = Selbera.Comm.Devices.PGC2.MeasureItem.Loop,
                                        SwitchGear = SwitchGear.On,
                                    });
                            // With devices already in the list, an existing link counts as
                            // success. Otherwise the method connects to the first device and takes
                            // that command's result without waiting for the link.
                            var r4 = DeviceCommInstance.GetHartDevices();
                            if (r4.IsCorrect && r4.Result.Count > 0)
                            {
                                var r5 = DeviceCommInstance.IsHartDeviceConnected();
                                if (r5.IsCorrect && r5.Result)
                                {
                                    rtn = true;
                                }
                                else
                                {
                                    if (DeviceCommInstance.ConnectHartDevice(r4.Result[0]).IsCorrect)
                                        rtn = true;
                                }
                            }
                            else
                            {
                                // With nothing found yet, it selects normal supply, starts a HART
                                // search and then polls the device list every 3 s. Success is
                                // judged only by that list.
                                DeviceCommInstance.SetHartSupplyMode(SupplyMode.Normal);
                                DeviceCommInstance.SearchHart(SearchState.On);
                                // Starts at -1 and grows after each empty poll, and the loop runs
                                // while it is at most 10, giving up to 12 polls. A break on
                                // success leaves it at 10 or less, which the check after the loop
                                // uses to tell a found device from a timeout.
                                int millOutCount = -1;
                                do
                                {
                                    System.Threading.Thread.Sleep(3000);
                                    r4 = DeviceCommInstance.GetHartDevices();
                                    if (r4.IsCorrect && r4.Result.Count > 0)
                                    {
                                        break;
                                    }
                                    millOutCount += 1;
                                } while (millOutCount <= 10);
                                if (millOutCount <= 10)
                                {
                                    // Connects to the first device found, then polls the link
                                    // state every 500 ms up to 7 times (counter -1 through 5). It
                                    // sets rtn only once the device reports connected.
                                    if (DeviceCommInstance.ConnectHartDevice(r4.Result[0]).IsCorrect)
                                    {
                                        int tryConnectCount = -1;
                                        do
                                        {
                                            System.Threading.Thread.Sleep(500);
                                            var r6 = DeviceCommInstance.IsHartDeviceConnected();
                                            if (r6.IsCorrect && r6.Result)
                                            {
                                                rtn = true;
                                                break;
                                            }
                                            tryConnectCount += 1;
                                        } while (tryConnectCount <= 5);
                                    }
                                }
                            }
                        }
                        else { rtn = false; }
                        break;
                    case 10030030://PROFIBUS_DP device
                        rtn = true;
                        break;
                    case 30002040://Power supply HTG3535CH
                        rtn = true;
                        break;
                }
                return rtn;
            }
        }

        /// <summary>
        /// The HART device type asks the device under Lock; the other listed IDs always report
        /// online, and unlisted IDs report offline.
        /// </summary>
        public new bool IsTransmitterOnline(int transmitterTypeID)
        {
            lock (Lock)
            {
                bool rtn = false;
                switch (transmitterTypeID)
                {
                    case 10030010://HARTDevice:AI_HART
                        rtn = true;
                        break;
                    case 10030020://HARTDevice
                        var r1 = DeviceCommInstance.IsHartDeviceConnected();
                        // Both IsCorrect and Result are checked, as in ConnectTransmitter.
                        rtn = r1.IsCorrect && r1.Result;
                        break;
                    case 10030030://PROFIBUS_DP device
                        rtn = true;
                        break;
                    case 10030040://Power supply HTG3535CH
                    case 30002040://Power supply HTG3535CH
                        rtn = true;
                        break;
                }
                return rtn;
            }
        }

        /// <summary>
        /// Returns null unless the type is online and is the HART device type whose three info
        /// reads succeed and split into enough ';'-separated fields. Other listed types return null
        /// even when online.
        /// </summary>
        public new TransmitterDeviceInfo GetTransmitterDeviceInfo(int transmitterTypeID)
        {
            lock (Lock)
            {
                TransmitterDeviceInfo transmitter = null;
                // Checks online status through the interface before sending any info request.
                if ((this.ISolutionDeviceInterface as IHARTTransmitter).IsTransmitterOnline(transmitterTypeID))
                {
                    switch (transmitterTypeID)
                    {
                        case 10030010://HARTDevice:AI_HART
                            break;
                        case 10030020://HARTDevice
                            var r3 = DeviceCommInstance.GetHartDeviceInfo();
                            var r4 = DeviceCommInstance.GetHartDeviceSensorInfo();
                            var r5 = DeviceCommInstance.GetHartDeviceOutputInfo();
                            // All three requests must succeed before any field is used.
                            if (r3.IsCorrect && r4.IsCorrect && r5.IsCorrect)
                            {
                                string[] infos1 = r3.Result.Split(';');
                                string[] infos2 = r4.Result.Split(';');
                                string[] infos3 = r5.Result.Split(';');
                                // Requires at least 4 device-info fields, 5 sensor-info fields and
                                // 5 output-info fields, which covers every index read below.
                                if (infos1.Length > 3 && infos2.Length > 4 && infos3.Length > 4)
                                {
                                    try
                                    {
                                        transmitter = new TransmitterDeviceInfo();
                                        transmitter.Tag = infos1[0];
                                        transmitter.Manufacturer = infos1[1];
                                        transmitter.Name = infos1[2];
                                        transmitter.SerialNumber = infos1[3];
                                        // Output info supplies the unit at index 0 and the lower
                                        // and upper range at 1 and 2. These double.Parse calls use
                                        // the current culture, and a parse failure lands in the
                                        // catch.
                                        transmitter.Range = new PressureRange(double.Parse(infos3[1]), double.Parse(infos3[2]), PressureUnit.Parse(infos3[0]));
                                        // Resolution comes from the number of decimals in sensor
                                        // field 4. Example: "0.0125" prints back as "0.0125", with
                                        // 4 digits after the dot, giving 1/10^4 = 0.0001. "2.0"
                                        // parses to 2 and prints with no dot, so it falls back to
                                        // 0.1, as do text without a dot and unparsable text.
                                        if (infos2[4].Contains("."))
                                        {
                                            double v;
                                            if (double.TryParse(infos2[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out v))
                                            {
                                                // Rounding to 7 places before formatting means only
                                                // decimals that survive that rounding are counted.
                                                v = Math.Round(v, 7);
                                                string roundedText = v.ToString(CultureInfo.InvariantCulture);
                                                int dotIndex = roundedText.IndexOf('.');
                                                int weishus2 = roundedText.Length - dotIndex - 1;
                                                transmitter.Resolution = dotIndex < 0 ? 0.1 : 1 / Math.Pow(10, weishus2);
                                            }
                                            else
                                            {
                                                transmitter.Resolution = 0.1;
                                            }
                                        }
                                        else { transmitter.Resolution = 0.1; }
                                        // Output field 4 containing "Linear" selects Linear;
                                        // anything else, including empty text, selects Square.
                                        transmitter.TransferFunction = infos3[4].Contains("Linear") ? TransferFunction.Linear : TransferFunction.Square;
                                    }
                                    catch
                                    {
                                        // Any exception while parsing or building discards the
                                        // partial object, so callers get either a complete record
                                        // or null.
                                        transmitter = null;
                                    }
                                }
                            }
                            break;
                        case 10030030://PROFIBUS_DP device
                            break;
                        case 30002040://Power supply HTG3535CH
                            break;
                    }
                }
                return transmitter;
            }
        }

        public new bool DisconnectTransmitter(int transmitterTypeID)
        {
            // Reports success for every type ID without contacting the device.
            return true;
        }
        #endregion

        #region IHARTTransmitter

        public PhysicalQuantity GetHARTProcessValue(int hartProcessTypeID)
        {
            lock (Lock)
            {
                // Maps the domain HART IDs to the device's process items; any ID that matches none
                // of the four checks below reads SV.
                Selbera.Comm.Devices.PGC2.HartProcessItem item = Selbera.Comm.Devices.PGC2.HartProcessItem.SV;

                if (hartProcessTypeID == HART.PV.ID) item = Selbera.Comm.Devices.PGC2.HartProcessItem.PV;
                else if (hartProcessTypeID == DomainModel.HART.AO.ID) item = Selbera.Comm.Devices.PGC2.HartProcessItem.AO;
                else if (hartProcessTypeID == DomainModel.HART.LOOP.ID) item = Selbera.Comm.Devices.PGC2.HartProcessItem.Loop;
                else if (hartProcessTypeID == DomainModel.HART.Percent.ID) item = Selbera.Comm.Devices.PGC2.HartProcessItem.Percent;

                // Value and unit come from the device response; a failed read gives
                // PhysicalQuantity.Empty.
                var rm = DeviceCommInstance.GetHartDeviceProcessInfo(item);

                if (rm.IsCorrect)
                {
                    return PhysicalQuantity
                        .CreateRightInstance(rm.Result.Value,
                        rm.Result.Unit);
                }

                return PhysicalQuantity.Empty;
            }
        }

        public bool SetHARTParameter(string parameterID, string parameterValue)
        {
            lock (Lock)
            {
                // Accepts any parameter and returns true without sending anything.
                return true;
            }
        }

        public bool SetHartProcessDisplay(HartProcessItem item)
        {
            lock (Lock)
            {
                // Maps each of the five domain process items to the device item of the same name;
                // any other value leaves rtm null and the method returns false.
                iResponse rtm = null;

                if (item == HartProcessItem.AO)
                    rtm = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.Devices.PGC2.HartProcessItem.AO);
                else if (item == HartProcessItem.Loop)
                    rtm = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.Devices.PGC2.HartProcessItem.Loop);
                else if (item == HartProcessItem.Percent)
                    rtm = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.Devices.PGC2.HartProcessItem.Percent);
                else if (item == HartProcessItem.PV)
                    rtm = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.Devices.PGC2.HartProcessItem.PV);
                else if (item == HartProcessItem.SV)
                    rtm = DeviceCommInstance.SetHartDeviceProcess(Selbera.Comm.Devices.PGC2.HartProcessItem.SV);

                return rtm != null && rtm.IsCorrect;
            }
        }

        #endregion

        #region IHartTransmitter
        /// <summary>
        /// Minimum device version for remote mode, compared as a System.Version.
        /// </summary>
        private string supplyRemoteModeVersion = "1.0.0.41";

        bool IHartTransmitterRemoteComm.SupplyRemoteMode
        {
            get
            {
                string version = ((ISolutionDevice)this).GetDeviceVersion();
                if (!string.IsNullOrEmpty(version))
                {
                    string[] res = version.ToUpper().Split(new char[] { ' ' });
                    if (res.Length == 2)
                    {
                        Version v = new Version(supplyRemoteModeVersion);
                        Version v1 = new Version(res[1]);
                        return v1.CompareTo(v) >= 0;
                    }
                }
                return false;
            }
        }

        PowerSupplyMode IHartTransmitterRemoteComm.GetDefaultPowerSupplyMode
        {
            // Both supply-mode properties return External whatever the device state.
            get { return PowerSupplyMode.External; }
        }

        PowerSupplyMode IHartTransmitterRemoteComm.GetPowerSupplyModeWithMultiplex
        {
            get { return PowerSupplyMode.External; }
        }

        bool IHartTransmitterRemoteComm.StartRemoteMode(PowerSupplyMode supplyMode)
        {
            lock (Lock)
            {
                // Like ConnectTransmitter, it puts the device in the Loop function before starting
                // remote mode. If the function read fails, it returns false without starting.
                var mod = DeviceCommInstance.GetElectricityFunction();
                if (mod.IsCorrect)
                {
                    if (DeviceCommInstance.GetElectricityFunction().Result.MeasureItem != MeasureItem.Loop)
                        DeviceCommInstance.
                            SetElectricityFunction(new Selbera.Comm.Devices.PGC2.MeasureStruct()
                            {
                                MeasureItem = Selbera.Comm.Devices.PGC2.MeasureItem.Loop,
                                SwitchGear = SwitchGear.On,
                            });
                    // The requested supply mode is passed through unchanged, and the result is the
                    // comm layer's own bool.
                    return DeviceCommInstance.StartRemoteMode(supplyMode);
                }
                else
                {
                    return false;
                }
            }
        }

        bool IHartTransmitterRemoteComm.CloseRemoteMode()
        {
            lock (Lock)
            {
                return DeviceCommInstance.CloseRemoteMode();
            }
        }

        HartIdentifier IHartTransmitterRemoteComm.Polling()
        {
            lock (Lock)
            {
                return DeviceCommInstance.Polling();
            }
        }

        HartDeviceInfo IHartTransmitterRemoteComm.GetDeviceInfo(HartIdentifier identifier)
        {
            lock (Lock)
            {
                var rm = DeviceCommInstance.GetDeviceInfo(identifier);
                // A null response yields null instead of a HartDeviceInfo.
                if (rm != null)
                {
                    return new HartDeviceInfo(identifier, rm);
                }
                return null;
            }
        }

        PhysicalQuantity IHartTransmitterRemoteComm.GetHARTProcessValue(HartIdentifier identifier,
            HartProcessItem item)
        {
            lock (Lock)
            {
                PhysicalQuantity re = PhysicalQuantity.Empty;
                var rm = DeviceCommInstance.GetHARTProcessValue(identifier, item);
                // An empty response gives PhysicalQuantity.Empty; otherwise the unit is passed as
                // text.
                if (!rm.IsEmpty())
                {
                    re = PhysicalQuantity.CreateRightInstance(rm.Value, rm.Unit.ToString());
                }
                return re;
            }
        }

        bool IPressureTransmitterAdditionalPowerSupply.SetAdditionalPowersupply(int transmitterType)
        {
            // Ignores the transmitter type and turns the 24 V output on through Open24V.
            return (this as I24VPower).Open24V(true);
        }
        #endregion
        /// <summary>
        /// Common reading path for voltage, resistance and current. It sends one request for the
        /// current measured value and converts it with the unit the device sent, so the quantity
        /// depends on the mode last set on the device, not on which caller asked.
        /// </summary>
        private PhysicalQuantity GetMeasureValueInner()
        {
            lock (Lock)
            {
                var rm = DeviceCommInstance.GetMeasureValue();
                if (rm.IsCorrect) { return PhysicalQuantity.CreateRightInstance(rm.Result.Value, rm.Result.Unit); }

                return PhysicalQuantity.Empty;
            }
        }
    }
}
