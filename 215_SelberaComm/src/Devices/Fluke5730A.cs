namespace Selbera.Comm.Devices
{
    #region NameSpaces

    using System;
    using System.Net;
    using System.IO.Ports;
    using Selbera.Comm.Core;

    #endregion

    /// <summary>
    /// The fluke5730A.
    /// </summary>
    [Serializable]
    public class Fluke5730A : Fluke5700Base
    {
        #region Constructor, Destructor

        /// <summary>
        /// The Fluke 5730A calibrator constructor for TCP/IP
        /// </summary>
        /// <param name="ipAddress">
        /// The IP Address.
        /// </param>
        /// <param name="port">
        /// The port.
        /// </param>
        /// <param name="isConnectionOriented">
        /// The is Connection Oriented option.
        /// </param>
        public Fluke5730A(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// The Fluke 5730A calibrator constructor for TCP/IP
        /// </summary>
        /// <param name="ipAddress">
        /// The IP Address.
        /// </param>
        /// <param name="port">
        /// The port.
        /// </param>
        public Fluke5730A(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// The Fluke 5730A calibrator constructor for serial port
        /// </summary>
        /// <param name="serialPortName">
        /// The serial port name.
        /// </param>
        /// <param name="baudrate">
        /// The baudrate.
        /// </param>
        /// <param name="databits">
        /// The databits.
        /// </param>
        /// <param name="stopBits">
        /// The stop bits.
        /// </param>
        /// <param name="parity">
        /// The parity.
        /// </param>
        public Fluke5730A(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// The Fluke 5730A calibrator constructor for serial port
        /// </summary>
        /// <param name="serialPortName">
        /// The serial port name.
        /// </param>
        public Fluke5730A(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// For <see cref="CommSettings"/> class instances
        /// </summary>
        /// <param name="settings">
        /// The Comm Settings
        /// </param>
        public Fluke5730A(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Cloned instance, constructor
        /// </summary>
        /// <param name="commInstance">
        /// The Comm IO instance
        /// </param>
        public Fluke5730A(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns true when the identification text names this model, so the shared base can tell
        /// a 5730A apart from its sibling calibrators. The check is a substring match, not an
        /// equality test, so any reply that contains the model name anywhere is accepted. A null
        /// argument throws here rather than returning false.
        /// </summary>
        public override bool isFluke5700(string versionPrefix)
        {
            // The reply is upper-cased before searching, so case differences are ignored. The
            // model name must appear with no space or separator between the maker and the number;
            // a reply that spells it with a comma or space between them does not match and yields
            // false.
            if (versionPrefix.ToUpper().Contains("FLUKE5730A"))
                return true;
            else
                return false;
        }

        #endregion
    }
}
