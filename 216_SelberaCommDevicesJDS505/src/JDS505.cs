/*
 * Reads current temperature and humidity from a device reached over a serial port or an IP
 * endpoint through ModbusBaseDevice. Each read builds a six-byte request frame and sends it
 * through OnExecute, which runs Execute under ExecuteLock. AnalyseResult then hands the reply
 * bytes to a decoder that turns bytes 4 and 5 of an 8-byte reply into a value in tenths. Every
 * constructor ends with ConstructDefaultInfo, so name, serial defaults and policy are set after
 * the base constructor has run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO.Ports;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Domain;
using Selbera.Domain.Thermology;
namespace Selbera.Comm.Devices.JDS505
{
    public class JDS505 : ModbusBaseDevice
    {
        
        const byte _STX = 0x02;
        const byte _ETX = 0x03;
        const byte _RCMD = 0x75;

        public JDS505(string serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public JDS505(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None),true, true, Handshake.None)
        {
            ConstructDefaultInfo();    
        }

        public JDS505(IPAddress ipAddress, Int32 port, Boolean isConnectionOriented)
            :base(ipAddress,port,isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public JDS505(IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public JDS505(CommSettings settings) 
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Applied after the base constructor, so these 9600-baud, 8-bit, one-stop-bit,
            // no-parity defaults are set whichever constructor was used.
            this.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.One, Parity.None));
            this.Name = "JDS505";
            this.SN = string.Empty;
            this.Tag = new object();
            this.Policy = new iPolicy(1000, 200, 3);

        }
        
        public override bool IsExist()
        {
            // The device counts as present only when a humidity read comes back with IsCorrect
            // set.
            return GetCurHumi().IsCorrect;
        }

        #region Operator

        public iResponse<Temperature> GetCurTemp()
        {
            return GetCurData<Temperature>(0x03);
        }

        public iResponse<Humidity> GetCurHumi()
        {
            return GetCurData<Humidity>(0x02);
        }
        /// <summary>
        /// index picks the register, 0x03 for temperature and 0x02 for humidity. Any T other than
        /// Temperature or Humidity throws NotSupportedException inside the decoder, even after a
        /// successful exchange.
        /// </summary>
        public iResponse<T> GetCurData<T>(byte index, byte length = 1)
        {
            byte[] sendCmd = new byte[0];
            sendCmd = BuildSendCommond(index, length);
            iBinaryCommand cmd = new iBinaryCommand(sendCmd);

            return this.OnExecute<T>((byte[] returnValue, out T TRHVal) =>
            {
                Boolean ret = false;
                Double handle = 0;
                // A reply of any other length leaves handle at 0 and ret false, so a zero value is
                // built but OnExecute reports Fault3001. Example: bytes 4 and 5 of 0x01 and 0x0F
                // give 271, which becomes 27.1.
                if (returnValue.Length == 8)
                {
                    handle = returnValue[4] * 256 + returnValue[5];
                    ret = true;
                }
                if (typeof(Temperature) == typeof(T))
                {
                    TRHVal = (T)System.Activator.CreateInstance(typeof(T), new object[] { handle / 10, TemperatureUnit.C });
                }
                else if (typeof(Humidity) == typeof(T))
                {
                    TRHVal = (T)System.Activator.CreateInstance(typeof(T), new object[] { handle / 10 });
                }
                else
                {
                    throw new NotSupportedException(string.Format("不支持的类型{0}", typeof(T)));
                }

                return ret;
            }, cmd);

        }
        
        private byte[] BuildSendCommond(byte index, byte length)
        {
           // The byte cast keeps only the low 8 bits. Example for temperature: 0x02+0x75+1+0x03 =
           // 0x7B, and 0xFF-0x7B = 0x84, giving the frame 02 75 01 03 84 03.
           byte  check = (byte)( 0xFF - (_STX + _RCMD + length+ index ));  
           byte[] comd= new byte[]{ _STX, _RCMD, length, index, check, _ETX };
            return comd;

        }

        #endregion

        /// <summary>
        /// Results holds the one executed result. A null cmd gives Fault6000 with an empty list, a
        /// failed exchange gives Fault0000, and a false decoder result gives Fault3001.
        /// </summary>
        public iResponse<T> OnExecute<T>(AnalyseReturnValueHandler_Byte<T> analyseReturnValue, iBinaryCommand cmd)
        {
            // Holding the lock across send and analysis keeps concurrent reads on one instance
            // from interleaving their requests and replies.
            lock (this.ExecuteLock)
            {
                List<iResult> results = new List<iResult>();

                if (cmd == null)
                {
                    return new iResponse<T>(results, iErrorCode.Fault6000);
                }

                iResult result = this.Execute(cmd);
                results.Add(result);

                byte[] values = new byte[0];
                iErrorCode errCode = new iErrorCode();

                if (AnalyseResult(out values, out errCode, result))
                {

                    T TRealVal;
                    if (analyseReturnValue(values, out TRealVal))
                        return new iResponse<T>(results, TRealVal);
                    else
                    {
                        errCode = iErrorCode.Fault3001;
                        return new iResponse<T>(results, errCode);
                    }
                }
                else
                    return new iResponse<T>(results, errCode);
            }
        }


        /// <summary>
        /// On a non-null, correct result the raw reply bytes are returned as they are, and framing
        /// is left to the caller's decoder.
        /// </summary>
        protected Boolean AnalyseResult(out byte[] returnValue, out iErrorCode errCode, iResult result)
        {

            returnValue = new byte[0];
            errCode = new iErrorCode();

            if (result != null && result.IsCorrect)
            {
                byte[] activeCmd = result.Command.Data;

                returnValue = result.Data;
                return true;
            }
            else
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
        }

    }


}
