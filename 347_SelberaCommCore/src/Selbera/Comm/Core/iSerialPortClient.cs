/*
 * Drives a serial port through the CommClientBase contract. The constructor copies the settings
 * onto one SerialPort and hooks its DataReceived event to Poll, which drains every waiting byte
 * into OnReceived. Open copies the current settings again just before opening. Apply never touches
 * an open port, so settings changed through SetCommSettings while the link is up take effect only
 * at the next Open.
 */
using System;
using System.IO.Ports;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// A serial-port link, made from <see cref="SerialPortCommSettings"/>. <see cref="Client"/>
    /// gives the port itself for line settings such as DTR.
    /// </summary>
    public class iSerialPortClient : CommClientBase
    {
        private readonly SerialPort _client = new SerialPort();
        /// <summary>
        /// Poll runs on the thread that raises DataReceived and also for any other caller of Poll;
        /// holding this lock makes those reads take turns, so bytes reach OnReceived in arrival
        /// order.
        /// </summary>
        private readonly object _pollLock = new object();

        public iSerialPortClient(string portName, int baudrate, int dataBits, StopBits stopBits, Parity parity)
            : this(new SerialPortCommSettings(portName, baudrate, dataBits, stopBits, parity))
        {
        }

        public iSerialPortClient(SerialPortCommSettings settings)
            : base(settings)
        {
            Apply(settings);
            _client.DataReceived += (sender, e) => Poll();
        }

        /// <summary>
        /// The serial port.
        /// </summary>
        public SerialPort Client
        {
            get { return _client; }
        }

        public override bool IsOpen
        {
            get { return _client.IsOpen; }
        }

        public override void SetCommSettings(CommSettings settings)
        {
            base.SetCommSettings(settings);
            // The as cast yields null for settings of another link kind, and Apply ignores null,
            // so such settings are kept only by the base.
            Apply(settings as SerialPortCommSettings);
        }

        public override void Close()
        {
            if (_client.IsOpen)
                _client.Close();
        }

        public override void Write(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;
            _client.Write(data, 0, data.Length);
        }

        public override void ClearAllBuffer()
        {
            // SerialPort throws when discarding the buffer of a closed port, hence the check; the
            // base clears its own buffers either way.
            if (_client.IsOpen)
                _client.DiscardOutBuffer();
            base.ClearAllBuffer();
        }

        protected override bool Open()
        {
            Apply(Settings as SerialPortCommSettings);
            _client.Open();
            return _client.IsOpen;
        }

        protected override void Poll()
        {
            lock (_pollLock)
            {
                if (!_client.IsOpen)
                    return;
                // Works on a snapshot of the waiting count: with 12 bytes queued, a 12-byte buffer
                // is filled and OnReceived gets however many bytes Read returned.
                int count = _client.BytesToRead;
                if (count <= 0)
                    return;
                byte[] buffer = new byte[count];
                int read = _client.Read(buffer, 0, count);
                OnReceived(buffer, read);
            }
        }

        private void Apply(SerialPortCommSettings settings)
        {
            if (settings == null || _client.IsOpen)
                return;
            if (!string.IsNullOrEmpty(settings.PortName))
                _client.PortName = settings.PortName;
            _client.BaudRate = settings.Baudrate;
            _client.DataBits = settings.DataBits;
            _client.StopBits = settings.StopBits;
            _client.Parity = settings.Parity;
            _client.Handshake = settings.Handshake;
            // DTR and RTS are only ever switched on here; a false setting leaves the port's
            // current line state as it was.
            if (settings.DtrEnable)
                _client.DtrEnable = true;
            if (settings.RtsEnable)
                _client.RtsEnable = true;
            _client.ReadTimeout = settings.ReadTimeout;
            _client.WriteTimeout = settings.WriteTimeout;
            _client.ReadBufferSize = settings.ReadBufferSize;
            _client.WriteBufferSize = settings.WriteBufferSize;
            _client.Encoding = settings.Encoding;
        }
    }
}
