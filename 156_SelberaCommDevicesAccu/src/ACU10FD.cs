/*
 * Drives an ACU10FD device over Modbus and reads its instantaneous flow. Every constructor hands a
 * transport (TCP/UDP address, serial port, USB ids, settings or an existing client) to the base
 * class and then calls ConstructDefaultInfo to apply fixed defaults. GetCurrentFlow reads two
 * registers and decodes their four bytes into a float flow value in L/min.
 */
using System;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.Common;
using Selbera.Comm.Devices.ModBus;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using System.Linq;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Common;

namespace Selbera.Comm.Devices.Accu
{
    public class ACU10FD : ModbusBaseDevice
    {
        private const int TwoByte = 2;

        /// <summary>
        /// Holds the decimal string "16", because 0x10.ToString() formats the integer 16 in base
        /// ten.
        /// </summary>
        private string CMD_CurrentFlow = 0x10.ToString();

        public byte DeviceAddress
        {
            get;
            set;
        }

        public ACU10FD(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : base(serialPortName, defaultDeviceCommSetting)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public ACU10FD(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Reads and rewrites CommInstance.Settings, so it relies on the base constructor having
        /// already set up CommInstance.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // 构建标准通信设置
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.One, Parity.None));
            // 设备属性信息
            Name = "ACU10FD";
            SN = string.Empty;
            Tag = new object();
            // The string "01" is parsed in base 16, so the default address is 1.
            DeviceAddress = Convert.ToByte("01", 0x10);

            // 设置协议结构参数
            CommInstance.Settings.Encoding = System.Text.Encoding.ASCII;
            CommInstance.SetCommSettings(CommInstance.Settings);
            Policy = new iPolicy(2000, 100, 1);
            // Both branches assign ModbusRtu, so every work mode, including ClientRTU, ends up as
            // RTU.
            switch (CommInstance.Settings.WorkMode)
            {
                case CommMode.ClientRTU:
                    ModBusType = ModBusType.ModbusRtu;
                    break;
                default:
                    ModBusType = ModBusType.ModbusRtu;
                    break;
            }
        }

        public iResponse<VolFlow> GetCurrentFlow()
        {
            // 获取瞬时流量数据（单位：L/min）
            var Response = this.ReadModBusBase(3, CMD_CurrentFlow, 2);
            VolFlow Vol = new VolFlow();
            if (Response.IsCorrect)
            {
                // Only the first four bytes are used; List.GetRange throws if Result holds fewer
                // than four.
                byte[] resultVal = Response.Result.ToList().GetRange(0, 4).ToArray();
                // 每个寄存器内交换高低字节，两个寄存器共4字节
                byte temp;
                // Bytes A B C D become B A D C, swapping the two bytes inside each 16-bit register
                // while keeping the register order.
                temp = resultVal[0];
                resultVal[0] = resultVal[1];
                resultVal[1] = temp;

                temp = resultVal[2];
                resultVal[2] = resultVal[3];
                resultVal[3] = temp;
                // BitConverter.ToSingle reads the bytes in the platform's byte order, so the swap
                // above is what makes the float come out right.
                Vol.Value = (double)BitConverter.ToSingle(resultVal, 0);
                Vol.Unit = Unit.Parse("L/min");
                return new iResponse<VolFlow>(Response.Content, Vol);
            }
            else
                return new iResponse<VolFlow>(Response.Content, Response.ErrorCode);

        }
    }
}
