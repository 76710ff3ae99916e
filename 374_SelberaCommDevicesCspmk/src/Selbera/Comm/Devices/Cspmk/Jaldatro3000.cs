using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.Cspmk
{
    /// <summary>
    /// The Jaldatro3000 host of the Jaldatro3002 temperature systems: the water bath, the oil bath and
    /// the furnace (each addressed by its <see cref="TemperatureControllerType"/>) and the channel
    /// switch of the 12 reference/UUT channels. The command set of the Jaldatro3000 is not in this
    /// code base, so every call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class Jaldatro3000 : BaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Jaldatro3000"/> class on a serial port.
        /// </summary>
        public Jaldatro3000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Puts a temperature controller on standby.
        /// </summary>
        public iResponse Standby(TemperatureControllerType type)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature of a temperature controller.
        /// </summary>
        public iResponse SetTargetTemperature(TemperatureControllerType type, Temperature t)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches to a resistance/RTD channel with its number of wires.
        /// </summary>
        public iResponse SetRTDChannel(byte channel, byte wires)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches to a voltage/thermocouple channel.
        /// </summary>
        public iResponse SetTCChannel(byte channel)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Opens every channel.
        /// </summary>
        public iResponse CloseChannels()
        {
            return UnknownCommand.Response();
        }
    }
}
