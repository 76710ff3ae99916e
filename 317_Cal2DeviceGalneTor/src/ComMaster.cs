/*
 * Sends a NUL-terminated text command over a serial port and gathers the reply by polling; FindCOM
 * treats the port as the device only when the reply to a fixed query contains NETWORK_STATE.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Threading;

namespace Cal2.Device.GalneTor
{
    public class ComMaster
    {
        private SerialPort comMaster;

        /// <summary>
        /// 查找com设备
        /// </summary>
        /// <returns></returns>
        public bool FindCOM()
        {
            string commandToFindMachine = "RFD:010";

            /* ------------ if the device's status is not ready,it will response as
             * -----------"9$"+'\0',in this case the method is FALSE-----------------
            */
            return SendCommand(commandToFindMachine, "\0", 3).Contains("NETWORK_STATE");
        }

        /// <summary>
        /// Both buffers are cleared first so stale bytes cannot mix into the reply. The port is
        /// then polled every 100 ms until the gathered text contains breakFlag or emptyOutCount
        /// empty reads come in a row; with emptyOutCount 3, a silent device gives up after about
        /// 300 ms.
        /// </summary>
        private string SendCommand(string command,string breakFlag,int emptyOutCount)
        {
            string result = string.Empty;
            // A closed port yields an empty string, which makes FindCOM return false.
            if (!comMaster.IsOpen)
            {
                return string.Empty;
            }
            comMaster.DiscardInBuffer();
            comMaster.DiscardOutBuffer();
            comMaster.Write(string.Format("{0}\0", command));
            int emptyCount = 0;
            while (true)
            {
                Thread.Sleep(100);
                string tmpResult = comMaster.ReadExisting();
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
    }
}
