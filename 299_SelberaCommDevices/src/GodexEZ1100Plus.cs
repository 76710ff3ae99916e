/*
 * Drives a label printer reached over a network socket or a serial port by sending plain-text
 * commands through the base device's Execute (reply read back) and ExetuteNonQuery (no reply
 * read). Every constructor funnels into ConstructDefaultInfo, so each instance gets the same
 * default serial settings, name and retry policy. Each command is built as CRLF-terminated lines.
 * Template listing parses the directory reply; existence checks and updates are built on top of
 * the listing, remove and add methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using System.Net;
using Selbera.Comm.Commander;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class GodexEZ1100Plus : BaseDevice
    {
        #region Constructors
        public GodexEZ1100Plus(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public GodexEZ1100Plus(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public GodexEZ1100Plus(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// With only a port name, the base gets 9600 baud, 8 data bits, one stop bit and no parity.
        /// </summary>
        public GodexEZ1100Plus(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public GodexEZ1100Plus(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public GodexEZ1100Plus(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        public const string ENDL = "\r\n";

        /// <summary>
        /// Runs after the base constructor, so these values overwrite whatever the chosen base
        /// constructor set for name, serial number, tag and policy.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            base.Name = "GodexEZ1100Plus";
            base.SN = string.Empty;
            base.Tag = new object();
            base.Policy = new iPolicy(1000, 500, 3);
        }

        /// <summary>
        /// The name line comes first, then each argument on its own line, then the E and ~P1 lines.
        /// For example, name "A" with args {"x"} sends "^KA\r\nx\r\nE\r\n~P1\r\n". No reply is
        /// checked, so a missing template is not reported here.
        /// </summary>
        public void PrintLabelTemplate(string name, IEnumerable<string> args)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("^K" + name + ENDL);
            foreach (string item in args)
            {
                sb.Append(item + ENDL);
            }
            sb.Append("E" + ENDL);
            sb.Append("~P1" + ENDL);
            ExetuteNonQuery(new iTextCommand(sb.ToString()));
        }

        /// <summary>
        /// Returns null when the reply is not marked correct, and an empty array when no line
        /// qualifies.
        /// </summary>
        public string[] GetSavedLabelTemplates()
        {
            string[] result = null;
            string cmd = "~MDIR" + ENDL;
            iResult r = Execute(new iTextCommand(cmd));
            if(r.IsCorrect)
            {
                string s = r.GetResultString();
                string[] items = s.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> l = new List<string>();
                foreach (string line in items)
                {
                    // A line yields the text before its first "LBL", trimmed at the end: "SHIP
                    // LBL" gives "SHIP". Index must be above zero, so lines without "LBL" or
                    // starting with it are skipped.
                    int index = line.IndexOf("LBL");
                    if (index > 0)
                    {
                        string item = line.Substring(0, index).TrimEnd();
                        l.Add(item);
                    }
                }
                result = l.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Each call sends a fresh directory query. Matching is exact and case-sensitive, and a
        /// failed query gives false.
        /// </summary>
        public bool IsExistedLabelTemplate(string name)
        {
            bool result = false;
            string[] args = GetSavedLabelTemplates();
            if (args != null)
            {
                foreach (string item in args)
                {
                    if (item == name)
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        public void RemoveLabelTemplate(string name)
        {
            string s = "~MDELF," + name + ENDL;
            ExetuteNonQuery(new iTextCommand(s));
        }

        public void AddLabelTemplate(string name, string command)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("^F" + name + ENDL);
            sb.Append(command + ENDL);
            ExetuteNonQuery(new iTextCommand(sb.ToString()));
        }

        /// <summary>
        /// These are two separate sends. If the add fails, the old template has already been
        /// removed.
        /// </summary>
        public void UpdateLabelTemplate(string name, string command)
        {
            RemoveLabelTemplate(name);
            AddLabelTemplate(name, command);
        }

        /// <summary>
        /// Both lines go out as one command. Any reply that splits on commas and line breaks into
        /// at least two non-empty pieces counts as present; the values themselves are not
        /// inspected.
        /// </summary>
        public override bool IsExist()
        {
            bool result = false;
            StringBuilder sb = new StringBuilder();
            sb.Append("^XSET,IMMEDIATE,1" + ENDL);
            sb.Append("~S,STATUS" + ENDL);
            iResult r = Execute(new iTextCommand(sb.ToString()));
            if (r.IsCorrect)
            {
                string s = r.GetResultString();
                string[] items = s.Split(new char[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length > 1)
                {
                    result = true;
                }
            }
            return result;
        }
    }
}
