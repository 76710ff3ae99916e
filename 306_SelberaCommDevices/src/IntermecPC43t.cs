/*
 * Drives a printer device reached over a network address, a serial port, prepared settings or an
 * existing comm client, all handled by BaseDevice. Every constructor hands its connection details
 * to the base and then applies the same defaults through ConstructDefaultInfo. Both Print
 * overloads fill one fixed command template with the data and a label text split into two lines,
 * then send it with ExetuteNonQuery. IsExist sends a query and treats a numeric reply as proof
 * that the device answers.
 */
using System;
using Selbera.Comm.Commander;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Common;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class IntermecPC43t : BaseDevice
    {
        public IntermecPC43t(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public IntermecPC43t(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public IntermecPC43t(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Only the port name is given, so the base receives the same 9600 baud, 8 data bits, one
        /// stop bit, no parity settings that ConstructDefaultInfo registers.
        /// </summary>
        public IntermecPC43t(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None))
        {
            ConstructDefaultInfo();
        }
        public IntermecPC43t(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public IntermecPC43t(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs after the base constructor in every overload, so each instance starts with the
        /// default comm settings, a fixed Name, an empty SN, a fresh Tag and a new policy.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "IntermecPC43t";
            this.SN = String.Empty;
            this.Tag = new Object();
            this.Policy = new iPolicy();
        }

        public void Print(string data, string text)
        {
            string pn = string.Empty;
            string cn = string.Empty;
            string ct = string.Empty;
            // Text longer than 10 characters is split: "ABCDEFGHIJKL" gives cn "ABCDEFGHIJ" and ct
            // "KL"; shorter text stays whole in cn and ct stays empty.
            if (text.Length > 10)
            {
                ct = text.Substring(10, text.Length - 10);
                cn = text.Substring(0, 10);
            }
            else
                cn = text;

            int x1= 70, y1 = 25;
            int x2= 0, x3= 0, y2 = 0, y3 = 16;

            string fStr = "\nN\nZB\nr40,87\nD10\nb{0},{1},Q,3,{2}\nA{3},{4},0,2,1,1,N,{5}\nA{6},{7},0,2,1,1,N,{8}\nP1\n";
            // Placeholders {0}-{2} take the position and data, {3}-{5} the first text line,
            // {6}-{8} the second.
            pn = String.Format(fStr, x1, y1, data, x2, y2, cn, x3, y3, ct);
            this.ExetuteNonQuery(new iTextCommand(pn));
        }
        public void Print(string data, string text, int x_data, int y_data, int x_text, int y_text1, int y_text2)
        {
            string pn = string.Empty;
            string cn = string.Empty;
            string ct = string.Empty;
            if (text.Length > 10)
            {
                ct = text.Substring(10, text.Length - 10);
                cn = text.Substring(0, 10);
            }
            else
                cn = text;

            int x1 = x_data, y1 = y_data;
            // Both text lines share x_text, so only their vertical positions differ.
            int x2 = x_text, x3 = x_text, y2 = y_text1, y3 = y_text2;

            string fStr = "\nN\nZB\nr40,87\nD10\nb{0},{1},Q,3,{2}\nA{3},{4},0,2,1,1,N,{5}\nA{6},{7},0,2,1,1,N,{8}\nP1\n";
            pn = String.Format(fStr, x1, y1, data, x2, y2, cn, x3, y3, ct);
            this.ExetuteNonQuery(new iTextCommand(pn));
        }

        public override bool IsExist()
        {
            string text = "\n^D\n";
            iResult result = this.Execute(new iTextCommand(text));
            int temp = 0;
            // The reply must both be marked correct and parse as an integer, so "12" counts as
            // present while "OK" does not.
            if (result.IsCorrect && int.TryParse(result.GetResultString(),out temp))
            {
                return true;
            }
            else
                return false;
        }
    }
}
