/*
 * A GPIB link over VISA. Open obtains a resource manager and a session for the resource text from
 * GPIBCommSettings and sets the read timeout, and Close releases both handles. Every Write is
 * followed at once by a viRead whose bytes go into the base class's receive queue. Execute
 * therefore clears the queue, writes, and reads back the reply to that same write. IsOpen means a
 * nonzero session handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// A GPIB link through the VISA library of the GPIB interface (visa32), made from
    /// <see cref="GPIBCommSettings"/>. Where no VISA library is installed the link cannot be opened.
    /// </summary>
    public class GPIBClient : CommClientBase
    {
        private const int VI_SUCCESS = 0;
        private const int VI_NULL = 0;
        private const int VI_ATTR_TMO_VALUE = 0x3FFF001A;

        private int _resourceManager;
        private int _session;

        /// <summary>
        /// Builds the settings from the bare address, leaving everything else to GPIBCommSettings'
        /// defaults.
        /// </summary>
        public GPIBClient(int address)
            : this(new GPIBCommSettings(address))
        {
        }

        public GPIBClient(GPIBCommSettings settings)
            : base(settings)
        {
        }

        public override bool IsOpen
        {
            get { return _session != 0; }
        }

        public override void Close()
        {
            // A missing visa32 is ignored on close, and both handles are then zeroed so IsOpen
            // turns false.
            try
            {
                if (_session != 0)
                    viClose(_session);
                if (_resourceManager != 0)
                    viClose(_resourceManager);
            }
            catch (DllNotFoundException)
            {
            }
            _session = 0;
            _resourceManager = 0;
        }

        public override void Write(byte[] data)
        {
            // Empty or null data does nothing and triggers no read.
            if (data == null || data.Length == 0)
                return;
            if (!IsOpen)
                throw new InvalidOperationException("The GPIB link is not open.");
            int written;
            int status = viWrite(_session, data, data.Length, out written);
            // VISA warnings are positive and count as success; only a negative status throws.
            if (status < VI_SUCCESS)
                throw new InvalidOperationException("GPIB write failed, VISA status " + status + ".");
            // A GPIB instrument answers only when it is addressed to talk, so the reply is read
            // right after the command.
            ReadReply();
        }

        /// <summary>
        /// Sends the command and returns the instrument's reply, opening the link if needed; the
        /// command goes out up to <see cref="iPolicy.TryCount"/> times until a reply comes.
        /// </summary>
        public iResult Execute(iCommand command, iPolicy policy)
        {
            // A command without data, or a link that cannot be connected, yields an iResult
            // without a reply.
            if (command == null || command.Data == null || (!IsOpen && !Connect()))
                return new iResult(this, command, policy);
            // A TryCount of 0 or less, or no policy at all, still sends once.
            int tries = Math.Max(1, policy == null ? 1 : policy.TryCount);
            for (int i = 0; i < tries; i++)
            {
                // Clearing first drops bytes left from earlier traffic, so the reply read belongs
                // to this command.
                ClearAllBuffer();
                Write(command.Data);
                byte[] reply;
                if (Read(out reply) > 0)
                    return new iResult(this, command, policy, reply);
            }
            return new iResult(this, command, policy);
        }

        protected override bool Open()
        {
            GPIBCommSettings settings = Settings as GPIBCommSettings;
            if (settings == null)
                return false;
            int manager;
            if (viOpenDefaultRM(out manager) < VI_SUCCESS)
                return false;
            int session;
            // settings.ToString() serves as the VISA resource string; when opening fails, the
            // manager is closed before returning.
            if (viOpen(manager, settings.ToString(), VI_NULL, VI_NULL, out session) < VI_SUCCESS)
            {
                viClose(manager);
                return false;
            }
            // VISA takes this timeout in milliseconds, so ReadTimeout is passed in those units.
            viSetAttribute(session, VI_ATTR_TMO_VALUE, settings.ReadTimeout);
            // The handles are stored only after both steps succeed, so IsOpen stays false on any
            // failure.
            _resourceManager = manager;
            _session = session;
            return true;
        }

        private void ReadReply()
        {
            // The buffer holds at least 256 bytes, and a larger ReadBufferSize enlarges it; only
            // one read is made, of at most buffer.Length bytes.
            byte[] buffer = new byte[Math.Max(256, Settings.ReadBufferSize)];
            int read;
            int status = viRead(_session, buffer, buffer.Length, out read);
            // A timeout or error gives a negative status and queues nothing, so Execute sees no
            // reply and sends again.
            if (status >= VI_SUCCESS && read > 0)
                OnReceived(buffer, read);
        }

        [DllImport("visa32", CharSet = CharSet.Ansi)]
        private static extern int viOpenDefaultRM(out int sesn);

        [DllImport("visa32", CharSet = CharSet.Ansi)]
        private static extern int viOpen(int sesn, string viDesc, int mode, int timeout, out int vi);

        [DllImport("visa32")]
        private static extern int viClose(int vi);

        [DllImport("visa32")]
        private static extern int viSetAttribute(int vi, int attrName, int attrValue);

        [DllImport("visa32")]
        private static extern int viWrite(int vi, byte[] buffer, int count, out int retCount);

        [DllImport("visa32")]
        private static extern int viRead(int vi, byte[] buffer, int count, out int retCount);
    }
}
