using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.TorraniaWDXS5
{
    /// <summary>
    /// The TORRANIA WDXS-5 aneroid barometer calibration box: temperature control, refrigeration,
    /// heating, lighting, venting and the shaker. The command set of the WDXS-5 is not in this code
    /// base, so every call is refused before anything is sent (<see cref="UnknownCommand"/>).
    /// </summary>
    public class TorraniaWDXS5 : SCPIBaseDevice
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TorraniaWDXS5"/> class.
        /// </summary>
        public TorraniaWDXS5(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Sets the delay, in seconds, after which control is switched off.
        /// </summary>
        public iResponse SetControllingOffDelay(int second)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches the lighting on or off.
        /// </summary>
        public iResponse SetLighting(bool on)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Starts the shaker.
        /// </summary>
        public iResponse StartShake()
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Opens or closes the vent.
        /// </summary>
        public iResponse SetVenting(bool on)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Sets the target temperature in °C.
        /// </summary>
        public iResponse SetTargetTemperature(double value)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Reads the target temperature in °C.
        /// </summary>
        public iResponse<double> GetTargetTemperature()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the temperature in °C.
        /// </summary>
        public iResponse<double> GetTemperature()
        {
            return UnknownCommand.Response<double>();
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Switches temperature control on or off.
        /// </summary>
        public iResponse SetControlling(bool on)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches refrigeration on or off.
        /// </summary>
        public iResponse SetRefrigeration(bool on)
        {
            return UnknownCommand.Response();
        }

        /// <summary>
        /// Switches heating on or off.
        /// </summary>
        public iResponse SetHeating(bool on)
        {
            return UnknownCommand.Response();
        }
    }
}
