using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The base of every instrument driver: it owns the link to the instrument
    /// (<see cref="CommInstance"/>), exchanges commands on it under <see cref="Policy"/> and keeps
    /// the name, serial number and retry settings of the driver. The protocol bases (SCPI, ConST,
    /// Modbus...) build their command and reply handling on <see cref="Execute(iCommand, iPolicy)"/>.
    /// </summary>
    [Serializable]
    public class BaseDevice
    {
        [NonSerialized]
        private ICommClient _commInstance;
        [NonSerialized]
        private object _executeLock = new object();

        /// <summary>
        /// A device on a TCP link.
        /// </summary>
        public BaseDevice(IPAddress ipAddress, int port)
            : this(ipAddress, port, true)
        {
        }

        /// <summary>
        /// A device on a network link: TCP when connection oriented, otherwise UDP.
        /// </summary>
        public BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : this(new SocketCommSettings(ipAddress, port, isConnectionOriented))
        {
        }

        /// <summary>
        /// A device on a serial port.
        /// </summary>
        public BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : this(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity))
        {
        }

        /// <summary>
        /// A device on a serial port with the line values of the driver's defaults.
        /// </summary>
        public BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : this(defaultSettings.ToSerialPortCommSettings(serialPortName))
        {
            DefaultDeviceCommSettings = defaultSettings;
        }

        /// <summary>
        /// A device on a USB link.
        /// </summary>
        public BaseDevice(ushort vid, ushort pid, string location)
            : this(new UsbCommSettings(vid, pid, location))
        {
        }

        /// <summary>
        /// A device on the link the settings describe.
        /// </summary>
        public BaseDevice(CommSettings settings)
            : this(CommBuilder.CreateClient(settings))
        {
        }

        /// <summary>
        /// A device on an existing link.
        /// </summary>
        public BaseDevice(ICommClient commInstance)
        {
            _commInstance = commInstance;
            Name = GetType().Name;
            SN = string.Empty;
            Policy = new iPolicy();
            RetryCount = 0;
            RetryTimeSpan = 300;
            Enabled = true;
        }

        /// <summary>
        /// Milliseconds to wait after a command is sent before its reply is read.
        /// </summary>
        public int WaitInterval { get; set; }

        /// <summary>
        /// The link to the instrument.
        /// </summary>
        public ICommClient CommInstance
        {
            get { return _commInstance; }
        }

        /// <summary>
        /// How commands are exchanged unless a call gives its own policy.
        /// </summary>
        public iPolicy Policy { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Serial number of the instrument.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Free data of the caller.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// How many times a failed call is repeated.
        /// </summary>
        public virtual int RetryCount { get; set; }

        /// <summary>
        /// Milliseconds to wait before a call is repeated.
        /// </summary>
        public int RetryTimeSpan { get; set; }

        /// <summary>
        /// Whether the driver is in use; a disabled driver is not opened.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// True while the link is open.
        /// </summary>
        public bool Connected
        {
            get { return _commInstance != null && _commInstance.IsOpen; }
        }

        /// <summary>
        /// The communication defaults the driver declared.
        /// </summary>
        public DefaultDeviceCommSettings DefaultDeviceCommSettings { get; private set; }

        /// <summary>
        /// Held while a command and its reply are exchanged, so calls from several threads do not
        /// mix on the link.
        /// </summary>
        protected object ExecuteLock
        {
            get
            {
                if (_executeLock == null)
                    Interlocked.CompareExchange(ref _executeLock, new object(), null);
                return _executeLock;
            }
        }

        /// <summary>
        /// Declares the communication defaults of the device.
        /// </summary>
        public void SetDefaultDeviceCommSettings(DefaultDeviceCommSettings defaultSettings)
        {
            DefaultDeviceCommSettings = defaultSettings;
        }

        /// <summary>
        /// Opens the link and prepares the device (<see cref="Initialize"/>). False when the driver
        /// is disabled or the link cannot be opened.
        /// </summary>
        public bool Open()
        {
            if (!Enabled || _commInstance == null)
                return false;
            if (!_commInstance.Connect())
                return false;
            Initialize();
            return true;
        }

        /// <summary>
        /// Closes the link.
        /// </summary>
        public virtual void Close()
        {
            if (_commInstance != null)
                _commInstance.Close();
        }

        /// <summary>
        /// Prepares the device after the link is opened; nothing to do by default.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Whether the instrument on the link is the one the driver is for. By default: whether
        /// the link can be opened.
        /// </summary>
        public virtual bool IsExist()
        {
            return _commInstance != null && _commInstance.Connect();
        }

        /// <summary>
        /// Checks the instrument; by default whether it is there.
        /// </summary>
        public virtual bool Test()
        {
            return IsExist();
        }

        public virtual string GetName()
        {
            return Name;
        }

        public virtual string GetSN()
        {
            return SN;
        }

        /// <summary>
        /// The type of the device; its name unless a driver reads it from the instrument.
        /// </summary>
        public virtual string GetDeviceType()
        {
            return Name;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Writes a message of the driver to the program's log (<see cref="Cal2Logger"/>): Warn and
        /// above as warnings, Info as information, the rest as debug lines.
        /// </summary>
        protected void Log(NLog.LogLevel level, string message)
        {
            if (level >= NLog.LogLevel.Warn)
                Cal2Logger.Instance.Warn(message);
            else if (level == NLog.LogLevel.Info)
                Cal2Logger.Instance.Info(message);
            else
                Cal2Logger.Instance.Debug(message);
        }

        /// <summary>
        /// The error a device error code stands for; drivers with a table of their codes give the
        /// description.
        /// </summary>
        protected virtual iErrorCode GetDeviceErrorCode(string code)
        {
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Sends the command under <see cref="Policy"/> and returns the reply.
        /// </summary>
        public iResult Execute(iCommand command)
        {
            return Execute(command, Policy);
        }

        /// <summary>
        /// Sends the command and returns the reply. The link is opened if needed; the command is
        /// sent up to <see cref="iPolicy.TryCount"/> times until a reply comes. A reply is complete
        /// when it ends with one of the <see cref="iPolicy.Eof"/> characters or when no byte has
        /// come for <see cref="iPolicy.ReceiveIdleTimeOut"/> ms; no first byte within
        /// <see cref="iPolicy.RequestTimeOut"/> ms means no reply.
        /// </summary>
        public virtual iResult Execute(iCommand command, iPolicy policy)
        {
            if (policy == null)
                policy = Policy ?? new iPolicy();
            if (command == null || command.Data == null || _commInstance == null)
                return new iResult(_commInstance, command, policy);

            lock (ExecuteLock)
            {
                if (!_commInstance.IsOpen && !_commInstance.Connect())
                    return new iResult(_commInstance, command, policy);

                int tries = Math.Max(1, policy.TryCount);
                for (int i = 0; i < tries; i++)
                {
                    byte[] reply = Exchange(command, policy);
                    if (reply != null)
                        return new iResult(_commInstance, command, policy, reply);
                }
                return new iResult(_commInstance, command, policy);
            }
        }

        /// <summary>
        /// Sends the command without waiting for a reply. The result holds no reply; it is correct
        /// when the command went out.
        /// </summary>
        public iResult ExetuteNonQuery(iCommand command)
        {
            if (command == null || command.Data == null || _commInstance == null)
                return new iResult(_commInstance, command, Policy);
            lock (ExecuteLock)
            {
                try
                {
                    if (!_commInstance.IsOpen && !_commInstance.Connect())
                        return new iResult(_commInstance, command, Policy);
                    _commInstance.ClearAllBuffer();
                    _commInstance.Write(command.Data);
                    return new iResult(_commInstance, command, Policy, new byte[0], true);
                }
                catch (Exception)
                {
                    return new iResult(_commInstance, command, Policy);
                }
            }
        }

        /// <summary>
        /// Takes what the instrument sends without sending anything, e.g. a reading it sends on
        /// its own or a reply still on its way.
        /// </summary>
        public iResult ExecuteScalar()
        {
            return Receive(Policy);
        }

        public iResult ExecuteScalar(iPolicy policy)
        {
            return Receive(policy);
        }

        /// <summary>
        /// Takes what the instrument sends under <paramref name="policy"/> without sending
        /// anything; the result is correct when bytes came.
        /// </summary>
        protected iResult Receive(iPolicy policy)
        {
            if (policy == null)
                policy = Policy ?? new iPolicy();
            if (_commInstance == null)
                return new iResult(_commInstance, null, policy);
            lock (ExecuteLock)
            {
                if (!_commInstance.IsOpen && !_commInstance.Connect())
                    return new iResult(_commInstance, null, policy);
                return new iResult(_commInstance, null, policy, WaitReply(policy));
            }
        }

        /// <summary>
        /// One send and the wait for its reply; null when none came.
        /// </summary>
        private byte[] Exchange(iCommand command, iPolicy policy)
        {
            try
            {
                _commInstance.ClearAllBuffer();
                _commInstance.Write(command.Data);
            }
            catch (Exception)
            {
                return null;
            }
            if (WaitInterval > 0)
                Thread.Sleep(WaitInterval);
            return WaitReply(policy);
        }

        /// <summary>
        /// Collects the reply bytes; null when none came within the request timeout.
        /// </summary>
        private byte[] WaitReply(iPolicy policy)
        {
            List<byte> reply = new List<byte>();
            DateTime sentAt = DateTime.Now;
            DateTime lastByteAt = sentAt;
            while (true)
            {
                byte[] buffer;
                int count;
                try
                {
                    count = _commInstance.Read(out buffer);
                }
                catch (Exception)
                {
                    break;
                }
                if (count > 0)
                {
                    reply.AddRange(buffer);
                    lastByteAt = DateTime.Now;
                    if (EndsWithEof(reply, policy.Eof))
                        return reply.ToArray();
                }
                else if (reply.Count == 0)
                {
                    if ((DateTime.Now - sentAt).TotalMilliseconds > policy.RequestTimeOut)
                        break;
                }
                else if ((DateTime.Now - lastByteAt).TotalMilliseconds > policy.ReceiveIdleTimeOut)
                {
                    return reply.ToArray();
                }
                Thread.Sleep(10);
            }
            return reply.Count > 0 ? reply.ToArray() : null;
        }

        private static bool EndsWithEof(List<byte> reply, char[] eof)
        {
            if (eof == null || eof.Length == 0 || reply.Count == 0)
                return false;
            byte last = reply[reply.Count - 1];
            foreach (char c in eof)
            {
                if (c < 0x100 && last == (byte)c)
                    return true;
            }
            return false;
        }
    }
}
