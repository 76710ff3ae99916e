using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.CPPI;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.ATCU.Data;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The ATCU (second generation ATC) temperature calibrator. Besides the ATC calls it forwards
    /// CPPI commands to its electrical and controller boards, Base64-encoded in the diagnostic
    /// commands the RTC driver shows.
    /// </summary>
    public class ATCUBase : ATCBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a network connection.
        /// </summary>
        public ATCUBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a network connection.
        /// </summary>
        public ATCUBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a serial port.
        /// </summary>
        public ATCUBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a serial port, with the serial
        /// settings of <see cref="ATCBase"/>.
        /// </summary>
        public ATCUBase(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a USB device.
        /// </summary>
        public ATCUBase(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class.
        /// </summary>
        public ATCUBase(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ATCUBase"/> class on a client that is already made.
        /// </summary>
        public ATCUBase(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Sets the default information of the device; the board drivers add theirs.
        /// </summary>
        protected virtual void ConstructDefaultInfo()
        {
        }

        /// <summary>
        /// Reads the version of the controller board.
        /// </summary>
        public iResponse<string> GetVersion_Controller()
        {
            return UnknownCommand.Response<string>();
        }

        /// <summary>
        /// Reads the raw value of the reference resistor.
        /// </summary>
        public virtual iResponse<ValueUnitData> GetRefResistanceOriginalValue()
        {
            return UnknownCommand.Response<ValueUnitData>();
        }

        /// <summary>
        /// Reads the value of the reference resistor.
        /// </summary>
        public virtual iResponse<ValueUnitData> GetRefResistanceValue()
        {
            return UnknownCommand.Response<ValueUnitData>();
        }

        /// <summary>
        /// Sends a CPPI command to the electrical board: the frame goes Base64-encoded in
        /// DIAGnostic:ElECtricity:COMMand, and the error queue tells whether it was taken.
        /// </summary>
        protected iResponse ElectricalTransmissionInstruction(iCPPICommand command)
        {
            string cmd = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Sends a CPPI command to the electrical board and reads its answer, the reply frame in
        /// Base64, with <paramref name="handler"/>.
        /// </summary>
        protected iResponse<T> ElectricalTransmissionInstruction<T>(iCPPICommand command, AnalyseReturnValueHandler<T> handler)
        {
            string cmd = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            return OnExecute(handler, new iPolicy(3000, 600, 5), cmd);
        }

        /// <summary>
        /// Sends a CPPI command to the controller board (DIAGnostic:CONTroller:COMMand, the frame
        /// in Base64) and reads its answer with <paramref name="handler"/>.
        /// </summary>
        protected iResponse<T> ControlTransmissionInstruction<T>(iCPPICommand command, AnalyseReturnValueHandler<T> handler)
        {
            string cmd = string.Format("DIAGnostic:CONTroller:COMMand \"{0}\"", Convert.ToBase64String(command.Data));
            return OnExecute(handler, new iPolicy(3000, 600, 5), cmd);
        }
    }
}
