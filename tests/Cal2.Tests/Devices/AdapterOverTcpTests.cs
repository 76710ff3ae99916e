using System;
using System.Linq;
using System.Text;
using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.Pressure;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Util;
using Selbera.Comm.Core;
using Xunit;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// One adapter of each family, created the way the program creates a configured device (its
    /// type from the assembly entry the database keeps, through TypeLoader, then
    /// Activator.CreateInstance, InitializeCommunication and Open), reading through its
    /// Selbera.Comm driver from a stand-in instrument on 127.0.0.1.
    /// </summary>
    [Collection("Instruments")]
    public class AdapterOverTcpTests
    {
        public AdapterOverTcpTests()
        {
            ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        /// <summary>
        /// What the device pages do: the type named by the device's assembly entry (the old
        /// per-part assembly names resolve to this library), created without arguments and
        /// pointed at the instrument over the network.
        /// </summary>
        private static ISolutionDevice CreateAndOpen(string assemblyEntry, int port)
        {
            Type type = TypeLoader.GetTypeWithCache(assemblyEntry);
            Assert.NotNull(type);
            ISolutionDevice device = Activator.CreateInstance(type) as ISolutionDevice;
            Assert.NotNull(device);
            device.InitializeCommunication(new CommunicationConfiguration
            {
                CommunicationMode = CommunicationMode.Network,
                IPAddress = "127.0.0.1",
                Port = port.ToString(),
            });
            Assert.True(((IDevice)device).Open());
            return device;
        }

        private static DeviceType BelongDeviceType(Type type)
        {
            ConfigurableDeviceAttribute attribute = type.GetCustomAttributes(typeof(ConfigurableDeviceAttribute), false)
                .OfType<ConfigurableDeviceAttribute>().Single();
            return attribute.BelongDeviceType;
        }

        [Fact]
        public void ScriptDeviceTypesNameAdaptersOfTheLibrary()
        {
            // The script-driven device kinds name their adapter by the old per-part assembly.
            foreach (XDeviceType kind in XDeviceType.GetAvailableModes())
            {
                Type type = TypeLoader.GetTypeWithCache(kind.AssemblyInfo);
                Assert.True(type != null, kind.AssemblyInfo);
                Assert.Same(typeof(DeviceType).Assembly, type.Assembly);
                Assert.True(typeof(ISolutionDevice).IsAssignableFrom(type), kind.AssemblyInfo);
            }
        }

        [Fact]
        public void MultimeterReadsThroughTheHP34401ADriver()
        {
            // SCPI: the meter answers its identity and each READ?; settings get no reply.
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
                c == "*IDN?" ? "HEWLETT-PACKARD,34401A,3146A12345,11-5-2" : c == "READ?" ? "+1.25000000E-02" : null))
            {
                Type type = TypeLoader.GetTypeWithCache("Cal2.Device.Agilent3458A.Agilent34401A, Cal2.Device.Agilent3458A");
                Assert.NotNull(type);
                Assert.Equal(DeviceType.Multimeter, BelongDeviceType(type));
                ISolutionDevice device = (ISolutionDevice)Activator.CreateInstance(type);
                // Its InitializeCommunication sets serial and GPIB links only, so the network link
                // is handed over through IDevice, as the settings it keeps are.
                ((IDevice)device).CommSettings = new SocketCommSettings(System.Net.IPAddress.Loopback, instrument.Port, true, 2500);
                Assert.True(((IDevice)device).Open());
                try
                {
                    Cal2.Device.Interfaces.Electrics.IMultimeter meter = (Cal2.Device.Interfaces.Electrics.IMultimeter)device;
                    Assert.True(meter.SetMeasureGear(Cal2.Device.Base.Multimeters.VoltageMeasuringGear.AutoRange, Cal2.DomainModel.Temperatures.RTDWireType.Wire4));
                    var reading = meter.GetMeasurementValue();
                    // The meter reads volts; the adapter gives millivolts.
                    Assert.Equal(12.5, reading.Value, 6);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
                Assert.Contains("CONFigure:VOLTage:DC DEF,DEF", instrument.TextRequests(Encoding.ASCII));
                Assert.Contains("READ?", instrument.TextRequests(Encoding.ASCII));
            }
        }

        [Fact]
        public void PressureGaugeReadsThroughTheParoscientificDriver()
        {
            // The barometer answers its unit (1 = psi) and its reading after the address prefix.
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
                c == "*0100UN" ? "*0001UN=1" : c == "*0100P3" ? "*000114.6959" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.Paroscientific745.Paroscientific745, Cal2.Device.Paroscientific745", instrument.Port);
                try
                {
                    Assert.Equal(DeviceType.DigitalPressureGauge, BelongDeviceType(device.GetType()));
                    Cal2.MetrologyBase.Pressure pressure = ((IPressureGauge)device).GetPressure();
                    Assert.Equal(14.6959, pressure.P, 6);
                    Assert.Equal("psi", pressure.SUnit);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
                Assert.Contains("*0100P3", instrument.TextRequests(Encoding.ASCII));
            }
        }

        [Fact]
        public void PressureControllerReadsThroughTheFlukePG7000Driver()
        {
            // "PR" is answered as flag, value and unit.
            using (StandInInstrument instrument = StandInInstrument.Lines(c => c == "PR" ? "R 100.0250 kPa" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.FlukePG760X.FlukePG7601, Cal2.Device.FlukePG760X", instrument.Port);
                try
                {
                    Assert.Equal(DeviceType.PistonGauge, BelongDeviceType(device.GetType()));
                    var live = ((IPressureController)device).GetPressureControllerLiveData();
                    Assert.Equal(100.025, live.TargetPressure.P, 6);
                    Assert.Equal("kPa", live.TargetPressure.SUnit);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void FRS4VentTimerEndsWhenTheNextTargetLeavesTheVentPoint()
        {
            // Every setting is taken: the error queue answers "no error".
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.UTF8,
                c => c == "SYST:ERR?" ? "0,\"No error\"\r" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.FRS4.FRS4Device, Cal2.Device.FRS4", instrument.Port);
                System.Threading.Thread ventTimer = null;
                try
                {
                    IPressureController controller = (IPressureController)device;
                    Assert.True(controller.SetTargetPressure(new Cal2.MetrologyBase.Pressure(0, "kPa")));
                    ventTimer = (System.Threading.Thread)device.GetType()
                        .GetField("t", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(device);
                    Assert.True(controller.SetTargetPressure(new Cal2.MetrologyBase.Pressure(100, "kPa")));
                    // The vent timer checks every 100 ms; once the vent point is left it must end.
                    Assert.True(ventTimer.Join(2000));
                }
                finally
                {
                    if (ventTimer != null && ventTimer.IsAlive)
                        ventTimer.Abort();
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void MensorCPC6000ControllerReadsItsLiveDataThroughTheCPC6000Driver()
        {
            // The CPC6000 echoes each query before its value.
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
                c == "Units?" ? "Units? KPA" : c == "A?" ? "A? 99.9870" : c == "Setpt?" ? "Setpt? 100.0000" :
                c == "Stable?" ? "Stable? NO" : c == "Mode?" ? "Mode? CONTROL" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.MensorCPC6000.MensorCPC6000, Cal2.Device.MensorCPC6000", instrument.Port);
                try
                {
                    Assert.Equal(DeviceType.PressureController, BelongDeviceType(device.GetType()));
                    var live = ((IPressureController)device).GetPressureControllerLiveData();
                    Assert.Equal(99.987, live.CurrentPressure.P, 6);
                    Assert.Equal(100.0, live.TargetPressure.P, 6);
                    Assert.Equal("kPa", live.TargetPressure.SUnit);
                    Assert.False(live.StableState);
                    Assert.Equal(Cal2.MetrologyBase.MeasureValue.PressureControlMode.SetPoint, live.ControlMode);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void MensorCPC8000RefusesATargetAboveItsSetPointRange()
        {
            // The set-point range comes back as unit code (7 = kPa), lower and upper limit.
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
                c == "UNIT:INDEX?;CALCulate:LIMit:LOWer?;CALCulate:LIMit:UPPer?" ? "7;0;700" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.MensorCPC8000.MensorCPC8000, Cal2.Device.MensorCPC8000", instrument.Port);
                try
                {
                    Cal2.Exceptions.PressureControllerSetPressureException refused = Assert.Throws<Cal2.Exceptions.PressureControllerSetPressureException>(
                        () => ((IPressureController)device).SetTargetPressure(new Cal2.MetrologyBase.Pressure(800, "kPa")));
                    Assert.Equal(Cal2.Exceptions.PressureControllerSetPressureException.ControlExceptionType.BeyondSetPointRange, refused.ExceptionType);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
                Assert.DoesNotContain(instrument.TextRequests(Encoding.ASCII), c => c.Contains("SOURce:PRESsure 800"));
            }
        }

        [Fact]
        public void ThermometerReadsWhatTheMIDriverReceives()
        {
            // The 6015T sends its reading unprompted, once a second; the value stands between the
            // first two of three unit letters.
            using (StandInInstrument instrument = StandInInstrument.Streaming("C+23.456C0C", 1000))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.MI.MI6015T, Cal2.Device.MI", instrument.Port);
                try
                {
                    Assert.Equal(DeviceType.TemperatureGauge, BelongDeviceType(device.GetType()));
                    var temperature = ((ITemperatureGauge)device).GetTemperature();
                    Assert.Equal(23.456, temperature.Value, 6);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void PatrolInstrumentReadsItsReferenceThroughTheCF55DriverOverTheNetwork()
        {
            // The CF55 streams its record: the reference after "Ref:", then each channel's name and
            // its two connections' state and temperature.
            using (StandInInstrument instrument = StandInInstrument.Streaming("%00;Ref:25.125;Ch32;1;25.100;1;25.200", 300))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.CF55.CF55, Cal2.Device.CF55", instrument.Port);
                try
                {
                    Assert.Equal(25.125, ((ITemperatureGauge)device).GetTemperature().Value, 6);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void TemperatureControllerReadsAndSetsThroughTheBelnoRioDriver()
        {
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
                c == "FETC? (@tc)" ? "TC=36.52" : c.StartsWith("TARGET:TC=") ? "OK" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.BelnoRio.BelnoRio, Cal2.Device.BelnoRio", instrument.Port);
                try
                {
                    Assert.Equal(DeviceType.ThermostaticBath, BelongDeviceType(device.GetType()));
                    ITemperatureController controller = (ITemperatureController)device;
                    var process = controller.GetProcessTemperature();
                    Assert.NotNull(process);
                    Assert.Equal(36.52, process.MeasureTemperature.Value, 6);
                    Assert.True(controller.SetTargetTemperature(new Cal2.MetrologyBase.Temperatures.Temperature(50, Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                finally
                {
                    ((IDevice)device).Close();
                }
                Assert.Contains("TARGET:TC=50", instrument.TextRequests(Encoding.ASCII));
            }
        }

        [Fact]
        public void CF610GivesItsMeasuredValuesAsDewData()
        {
            // The chamber measures 23.5 C and 40 %RH while its targets are 20 C and 60 %RH; it
            // also answers the echo probe of Open and the keyboard query of Close.
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.UTF8, c =>
                c == "MEASure:SCALar:HUMiture?" ? "23.5,40" + string.Concat(Enumerable.Repeat(",0", 20)) + "\0"
                : c == "SOURce:HUMiture:TARGet?" ? "20,60\0"
                : c == "255:R:OVER" ? "255:F:OVER:0\0"
                : c == "SYSTem:KLOCk?" ? "0\0" : null))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.CF610.CF610, Cal2.Device.CF610", instrument.Port);
                try
                {
                    var dew = ((Cal2.Device.Interfaces.Thermohygrometer.IDewpointMeter)device).GetDewDataInfo();
                    Assert.Equal(23.5, dew.CurrentTemperature.Value, 6);
                    Assert.Equal(40, dew.RelativeHumidity.Value, 6);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void DataAcquisitionUnitReadsCurrentFromTheCurrentChannel()
        {
            // The unit reads the channels of its scan list, which ROUT:SCAN and CONF both set;
            // channel 122 carries the current, channel 101 a voltage.
            string scanList = "101";
            using (StandInInstrument instrument = StandInInstrument.Lines(c =>
            {
                if (c.StartsWith("ROUT:SCAN (@") || c.StartsWith("CONF:"))
                    scanList = c.Substring(c.IndexOf("(@") + 2, 3);
                if (c == "SYST:ERR?")
                    return "+0,\"No error\"";
                if (c == "READ?")
                    return scanList == "122" ? "+1.250000E-002 ADC,122" : "+2.000000E+000 VDC," + scanList;
                return null;
            }))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.DAQ970A.DAQ970A, Cal2.Device.DAQ970A", instrument.Port);
                try
                {
                    Cal2.Device.Interfaces.Electrics.IMultimeter meter = (Cal2.Device.Interfaces.Electrics.IMultimeter)device;
                    Assert.True(meter.SetMeasureGear(Cal2.Device.Base.Multimeters.CurrentMeasuringGear.I100mA));
                    // A channel scan in between, as the temperature collection does.
                    Assert.NotNull(((IReadingMultiChannelData)device).ScanChannel(new Cal2.Device.Base.TemperatureMultipexSwitch.DataAcquisitionChannelInfo(103)));
                    var reading = meter.GetMeasurementValue();
                    Assert.Equal(12.5, reading.Value, 6);
                    Assert.Equal(Selbera.Domain.Unit.Parse("mA"), reading.Unit);
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        /// <summary>
        /// A Modbus controller that echoes register writes and answers reads, and the run-state
        /// write when <paramref name="refuseStart"/>, with exception 4.
        /// </summary>
        private static StandInInstrument ModbusController(bool refuseStart)
        {
            return StandInInstrument.Binary(r => r[1] == 0x03 || (refuseStart && r[1] == 0x06)
                ? Cal2.Tests.Comm.ModbusDeviceOverTcpTests.WithCrc(r[0], (byte)(r[1] | 0x80), 0x04)
                : Cal2.Tests.Comm.ModbusDeviceOverTcpTests.WithCrc(r[0], r[1], r[2], r[3], r[4], r[5]));
        }

        [Fact]
        public void AIJ5WritesTheSetPointWhenItsReadsFail()
        {
            using (StandInInstrument instrument = ModbusController(false))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.YuDian.AIJ5, Cal2.Device.YuDian", instrument.Port);
                try
                {
                    Assert.True(((ITemperatureController)device).SetTargetTemperature(new Cal2.MetrologyBase.Temperatures.Temperature(50, Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                finally
                {
                    ((IDevice)device).Close();
                }
                Assert.Contains(instrument.Requests, r => r[1] == 0x10);
            }
        }

        [Fact]
        public void BathReportsAFailedSetWhenControlDoesNotStart()
        {
            using (StandInInstrument instrument = ModbusController(true))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.BELTETIA.BELTETIA4, Cal2.Device.BELTETIA", instrument.Port);
                try
                {
                    Assert.False(((ITemperatureController)device).SetTargetTemperature(new Cal2.MetrologyBase.Temperatures.Temperature(50, Selbera.Domain.Thermology.TemperatureUnit.C)));
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }

        [Fact]
        public void ConST735GivesAnEmptyHartValueWhenTheSecondReadFails()
        {
            // The first MVAL is answered, the switch to HART taken, every later MVAL refused.
            int reads = 0;
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.GetEncoding("iso-8859-1"), c =>
                c.Contains(":HARTSW:") ? "\x81:F:HARTSW:OK\0" : reads++ == 0 ? "\x81:F:MVAL:0:4.0:mA:1.0:kPa\0" : "\x81:E:MVAL:1013\0"))
            {
                ISolutionDevice device = CreateAndOpen("Cal2.Device.ConST735.ConST735, Cal2.Device.ConST735", instrument.Port);
                try
                {
                    var value = ((Cal2.Device.Interfaces.Electrics.IHARTTransmitter)device).GetHARTProcessValue(Cal2.DomainModel.HART.PV.ID);
                    Assert.True(value.IsEmpty());
                }
                finally
                {
                    ((IDevice)device).Close();
                }
            }
        }
    }
}
