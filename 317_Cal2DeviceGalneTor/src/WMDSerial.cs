/*
 * Wraps one lazily created serial port behind a process-wide instance from GetInstance. Callers
 * set a port name, open the port, check Online, then send FindCOM or UpdateMaster. Each of these
 * sends a NUL-terminated command and reads the reply until a NUL arrives or the line goes quiet.
 * Dispose releases the port and hides any error.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Windows;
using System.Threading;

namespace Cal2.Device.GalneTor
{
    public class WMDSerial: IDisposable
    {
        #region for comunication via serialport
        private static WMDSerial wmdSerial;
        private SerialPort _WmdSerialPort;
        /// <summary>
        /// Created on first use with COM1 at 9600 baud, 8 data bits, no parity and one stop bit;
        /// SetPortName changes only the name afterwards.
        /// </summary>
        private SerialPort WMDSerialPort
        {
            get
            {
                if (_WmdSerialPort == null)
                {
                    _WmdSerialPort = new SerialPort("COM1", 9600, Parity.None, 8, StopBits.One);
                }
                return _WmdSerialPort;
            }
        }

        /// <summary>
        /// The instance is created lazily, so all callers share the same port object and its
        /// current name.
        /// </summary>
        public static WMDSerial GetInstance()
        {
            if (wmdSerial == null)
            {
                wmdSerial = new WMDSerial();
            }
            return wmdSerial;
        }

        public void SetPortName(string portName)
        {
            WMDSerialPort.PortName = portName;
        }

        public void SetPortOpen()
        {
            WMDSerialPort.Open();
        }

        public bool Online
        {
            get
            {
                // Reads the backing field directly, so it does not create the port.
                return _WmdSerialPort.IsOpen;
            }
        }

        public bool FindCOM()
        {
            string commandToFindMachine = "RFD:010";

            /* ------------ if the device's status is not ready,it will response as
             * -----------"9$"+'\0',in this case the method is FALSE-----------------
            */
            return SendCommand(commandToFindMachine, "\0", 3).Contains("NETWORK_STATE");
        }

        /// <summary>
        /// Success requires OK anywhere in the reply text.
        /// </summary>
        public bool UpdateMaster()
        {
            string commandToFindMachine = "RFD:999";

            /* ------------ if the device's status is not ready,it will response as
             * -----------"9$"+'\0',in this case the method is FALSE-----------------
            */
            return SendCommand(commandToFindMachine, "\0", 3).Contains("OK");
        }

        /// <summary>
        /// A non-empty read resets the empty counter, so a slow reply that arrives in pieces keeps
        /// the loop going. With emptyOutCount 3, the method returns about 300 ms after the last
        /// data if no NUL is seen.
        /// </summary>
        private string SendCommand(string command, string breakFlag, int emptyOutCount)
        {
            string result = string.Empty;
            if (!WMDSerialPort.IsOpen)
            {
                return string.Empty;
            }
            WMDSerialPort.DiscardInBuffer();
            WMDSerialPort.DiscardOutBuffer();
            WMDSerialPort.Write(string.Format("{0}\0", command));
            int emptyCount = 0;
            while (true)
            {
                Thread.Sleep(100);
                string tmpResult = WMDSerialPort.ReadExisting();
                if (tmpResult == string.Empty)
                {
                    if (++emptyCount >= emptyOutCount)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    emptyCount = 0;
                    result += tmpResult;
                    if (result.Contains(breakFlag))
                    {
                        break;
                    }
                }
            }
            return result;
        }

        public void Dispose()
        {
            try
            {
                // The port is disposed before the open check, and errors from either step are
                // ignored, so Dispose never throws.
                if (WMDSerialPort != null)
                {
                    WMDSerialPort.Dispose();
                }
                if (WMDSerialPort.IsOpen)
                {
                    WMDSerialPort.Close();
                }
            }
            catch
            {

            }
            
        }

        #endregion
    }
}
