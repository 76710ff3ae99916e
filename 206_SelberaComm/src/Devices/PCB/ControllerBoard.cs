/*
 * Drives a controller board over a network endpoint, a serial port, a settings object or an
 * existing comm client. Each constructor hands the transport to the base device and then calls
 * ConstructDefaultInfo, which sets the default serial settings, the device name and the timing
 * policy. Each command method packs its arguments into a byte payload, mostly 4-byte singles from
 * DataConverter.GetBytes plus single-byte codes, and sends it with OnExecute under a numeric
 * command code. Queries also pass a handler delegate that parses the raw reply and returns whether
 * parsing succeeded. The auto, half-auto, manual and SetTemperature commands share code 0x0258 and
 * are told apart by their first payload byte.
 */
using System;
using System.Net;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;

using Selbera.Comm.Core;
using Selbera.Comm.Common.Device.BaseDevicePlus;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.PCB.Data;
using Selbera.Comm.Devices.PCB.Data.ControllerData;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Domain;
using TypeOfUse = Selbera.Comm.Devices.TCB_P.Data.TypeOfUse;

namespace Selbera.Comm.Devices.PCB
{
    /// <summary>
    /// 控制器板通讯类
    /// </summary>
    public class ControllerBoard : CPPIV3BaseDevice
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipaddress">IP 地址</param>
        /// <param name="port">端口</param>
        /// <param name="isConnectionOriented">是否面向连接</param>
        public ControllerBoard(IPAddress ipaddress, Int32 port, Boolean isConnectionOriented)
            : base(ipaddress, port, isConnectionOriented)
        {
            // Runs after the base constructor has set up the transport, so the name and policy
            // assigned here replace any the base set; every constructor ends with this same call.
            ConstructDefaultInfo();//构造默认信息
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipaddress">IP 地址</param>
        /// <param name="port">端口</param>
        public ControllerBoard(IPAddress ipaddress, Int32 port)
            : base(ipaddress, port)
        {
            // Same defaults as every other constructor; only the transport set up by the base
            // differs.
            ConstructDefaultInfo();//构造默认信息
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验位</param>
        public ControllerBoard(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            // The serial parameters given here go to the base, while ConstructDefaultInfo still
            // registers its own fixed defaults as the device's default settings.
            ConstructDefaultInfo();//构造默认信息
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public ControllerBoard(String serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None))
        {
            // Passes the same 9600 baud, 8 data bits, two stop bits, no parity defaults that
            // ConstructDefaultInfo registers again afterwards.
            ConstructDefaultInfo();//构造默认信息
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings">通讯设置</param>
        public ControllerBoard(CommSettings settings)
            : base(settings)
        {
            // The whole transport comes from the settings object; only the defaults below are
            // added.
            ConstructDefaultInfo();//构造默认信息
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance">通讯接口</param>
        public ControllerBoard(ICommClient commInstance)
            : base(commInstance)
        {
            // Uses an already built comm client, so no endpoint or port parameters are needed
            // here.
            ConstructDefaultInfo();//构造默认信息
        }


        /// <summary>
        /// 缺省构造信息
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // Defaults are 9600 baud, 8 data bits, two stop bits and no parity.
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true, true, true, 9600, 8, StopBits.Two, Parity.None));
            this.Name = "T01-ControllerBoard";
            // A fresh policy replaces whatever the base held; the timeouts below are set on this
            // new instance, so assigning Policy after them would discard them.
            base.Policy = new iPolicy();
            base.Policy.RequestTimeOut = 500;//请求命令后的接收超时时间
            base.Policy.ReceiveIdleTimeOut = 50;//每接收一个后续数据后的重置因子 
            this.RetryTimeSpan = 50;
        }

        #region CPPIV3BaseDevice 抽象方法

        #region 中频阶段
        /// <summary>
        /// Sends command 0x0006 with an empty payload. The handler decodes the reply bytes as
        /// ASCII. An empty reply yields String.Empty and false, so OnExecute sees a parse failure.
        /// </summary>
        public iResponse<String> GetVersion()
        {
            AnalyseReturnValueHandler_Byte<String> handle = delegate(Byte[] returnValue, out String result)
            {
                if (returnValue.Length > 0)
                {
                    result = Encoding.ASCII.GetString(returnValue);
                    return true;
                }
                else
                {
                    result = String.Empty;
                    return false;
                }
            };
            return this.OnExecute<String>(handle, 0x0006, new Byte[0]);
        }

        /// <summary>
        /// 设置自动控制参数 
        /// </summary>
        /// <param name="temperature"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public iResponse SetAutoControl(Double temperature, Double rate)
        {
            // Payload is 9 bytes: type 0x01, then temperature and rate as singles. Doubles are
            // narrowed to Single, so precision past about seven digits is lost, and a value of
            // 25.0 and 1.5 gives 1 + 4 + 4 bytes.
            List<Byte> list = new List<byte>();
            list.Add(0x01);//控制类型
            list.AddRange(DataConverter.GetBytes((Single)temperature));//温度
            list.AddRange(DataConverter.GetBytes((Single)rate));//速率
            return this.OnExecute(0x0258, list.ToArray());
        }

        /// <summary>
        /// 设置半自动控制参数 
        /// </summary>
        /// <param name="temperature"></param>
        /// <param name="dt1"></param>
        /// <param name="dt2"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public iResponse SetHalfAutoControl(Double temperature, Double dt1, Double dt2, Double rate)
        {
            // Type 0x02 followed by four singles in the order temperature, dt1, dt2, rate, giving
            // 17 bytes.
            List<Byte> list = new List<byte>();
            list.Add(0x02);//控制类型
            list.AddRange(DataConverter.GetBytes((Single)temperature));//温度
            list.AddRange(DataConverter.GetBytes((Single)dt1));//dt1
            list.AddRange(DataConverter.GetBytes((Single)dt2));//dt2
            list.AddRange(DataConverter.GetBytes((Single)rate));//速率
            return this.OnExecute(0x0258, list.ToArray());
        }

        /// <summary>
        /// 设置控制器控温参数
        /// </summary>
        /// <param name="Tq_main"></param>
        /// <param name="Tf_main"></param>
        /// <param name="Tq_H_L"></param>
        /// <param name="Tf_H_L"></param>
        /// <param name="Tq_M_L"></param>
        /// <param name="Tf_M_L"></param>
        /// <returns></returns>
        public iResponse SetControlParameter(Double Tq_main, Double Tf_main, Double Tq_H_L, Double Tf_H_L, Double Tq_M_L, Double Tf_M_L)
        {
            // Unlike the 0x0258 commands there is no type byte: six singles, 24 bytes, under code
            // 0x0208, and their order is the frame layout.
            List<Byte> list = new List<byte>();
            list.AddRange(DataConverter.GetBytes((Single)Tq_main));//Tq_main 
            list.AddRange(DataConverter.GetBytes((Single)Tf_main));//Tf_main
            list.AddRange(DataConverter.GetBytes((Single)Tq_H_L));//Tq_H_L
            list.AddRange(DataConverter.GetBytes((Single)Tf_H_L));//Tf_H_L
            list.AddRange(DataConverter.GetBytes((Single)Tq_M_L));//Tq_M_L
            list.AddRange(DataConverter.GetBytes((Single)Tf_M_L));//Tf_M_L
            return this.OnExecute(0x0208, list.ToArray());
        }

        /// <summary>
        /// 设置手动控制参数 
        /// </summary>
        /// <param name="upperTem"></param>
        /// <param name="lowerTem"></param>
        /// <param name="middleTem"></param>
        /// <param name="fanOutputValue"></param>
        /// <param name="fanOpenValue"></param>
        /// <returns></returns>
        public iResponse SetManualControl(Double upperTem, Double lowerTem, Double middleTem, Double fanOutputValue, Double fanOpenValue)
        {
            // Type 0x03 followed by five singles, giving 21 bytes, in the order H, L and M target
            // temperatures, then fan output and fan open values.
            List<Byte> list = new List<byte>();
            list.Add(0x03);//控制类型
            list.AddRange(DataConverter.GetBytes((Single)upperTem));//H 段目标温度
            list.AddRange(DataConverter.GetBytes((Single)lowerTem));//L 段目标温度
            list.AddRange(DataConverter.GetBytes((Single)middleTem));//M 段目标温度
            list.AddRange(DataConverter.GetBytes((Single)fanOutputValue));//风扇输出值
            list.AddRange(DataConverter.GetBytes((Single)fanOpenValue));//风扇开启值
            return this.OnExecute(0x0258, list.ToArray());
        }

        #endregion

        /// <summary>
        /// 获取运行数据
        /// </summary>
        /// <returns></returns>
        public iResponse<ControllerRunData> GetRunData(Double tex)
        {
            // Parses the run-data reply into a ControllerRunData by fixed byte offsets.
            AnalyseReturnValueHandler_Byte<ControllerRunData> handle = delegate(Byte[] returnValue, out ControllerRunData result)
            {
                // Created before the length check so the out parameter is assigned on both paths;
                // on failure the caller gets a default object rather than null.
                result = new ControllerRunData();
                // 147 is the last single's offset, 143, plus its 4 bytes. Shorter replies return
                // false, and extra trailing bytes are ignored.
                if (returnValue.Length >= 147)
                {
                    result.TickCounter = DataConverter.ToSingle(returnValue, 0);
                    // The three single-byte fields at offsets 4, 5 and 6 shift every following
                    // single to start at offset 7, 11, 15 and so on, in 4-byte steps.
                    result.GroupInfo = returnValue[4];
                    result.ControlMode = returnValue[5];
                    result.MeasureConfiguration = returnValue[6];
                    result.TargetTemperature = DataConverter.ToSingle(returnValue, 7);
                    result.Tint0 = DataConverter.ToSingle(returnValue, 11);
                    result.Tint1 = DataConverter.ToSingle(returnValue, 15);
                    result.Tint2 = DataConverter.ToSingle(returnValue, 19);
                    result.TagetSlewRate = DataConverter.ToSingle(returnValue, 23);
                    result.CurrentSlewRate = DataConverter.ToSingle(returnValue, 27);
                    result.BoardTargetTemperature = DataConverter.ToSingle(returnValue, 31);
                    result.BoardCurrentTemperatureRaw = DataConverter.ToSingle(returnValue, 35);
                    result.Tair = DataConverter.ToSingle(returnValue, 39);
                    result.KcoupleTemperature = DataConverter.ToSingle(returnValue, 43);
                    result.BlenderTargetSpeed = DataConverter.ToSingle(returnValue, 47);
                    result.BlenderCurrentSpeed = DataConverter.ToSingle(returnValue, 51);
                    result.BlenderCoolingFanSpeed = DataConverter.ToSingle(returnValue, 55);
                    result.BlenderCurrent = DataConverter.ToSingle(returnValue, 59);
                    result.BlenderValveValue = DataConverter.ToSingle(returnValue, 67);
                    result.ExtHeatingPwm = DataConverter.ToSingle(returnValue, 71);
                    result.IntHeatingPwm = DataConverter.ToSingle(returnValue, 75);
                    result.CompressorTargetFrequency = DataConverter.ToSingle(returnValue, 79);
                    result.CompressorCurrentFrequency = DataConverter.ToSingle(returnValue, 83);
                    result.CompressorOutTemperature = DataConverter.ToSingle(returnValue, 87);
                    result.CompressorInTemperature = DataConverter.ToSingle(returnValue, 91);
                    result.CompressorBodyTemperature = DataConverter.ToSingle(returnValue, 95);
                    result.CompressorCurrent = DataConverter.ToSingle(returnValue, 99);
                    result.CompressorErrorState = DataConverter.ToSingle(returnValue, 103);
                    result.MainFanTargetSpeed = DataConverter.ToSingle(returnValue, 107);
                    result.MainFanSpeed = DataConverter.ToSingle(returnValue, 111);
                    result.BlowerTargetSpeedPwm = DataConverter.ToSingle(returnValue, 115);
                    result.BlowerSpeed = DataConverter.ToSingle(returnValue, 119);
                    result.AcVoltage = DataConverter.ToSingle(returnValue, 123);
                    result.AcFrequency = DataConverter.ToSingle(returnValue, 127);
                    result.AcCurrent = DataConverter.ToSingle(returnValue, 131);
                    result.DcVoltage = DataConverter.ToSingle(returnValue, 135);
                    result.DcCurrent = DataConverter.ToSingle(returnValue, 139);
                    result.Tex = DataConverter.ToSingle(returnValue, 143);

                    return true;
                }
                return false;
            };
            // Request payload is 5 bytes: a leading selector byte, then tex as a single.
            List<Byte> list = new List<byte>();
            list.Add(0x00);//00 or 01
            list.AddRange(DataConverter.GetBytes((Single)tex));
            return this.OnExecute<ControllerRunData>(handle, 0x01F7, list.ToArray());
        }
        /// <summary>
        /// 进入待机模式
        /// </summary>
        /// <returns></returns>
        public iResponse EntryStandbyMode()
        {
            // Payload is five zero bytes sent under code 0x01F4.
            return this.OnExecute(0x01F4, new Byte[5]);
        }

        /// <summary>
        /// 设置系统配置
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemConfig(Byte index)
        {
            // The index is sent as the only payload byte; its meaning is defined by the board.
            return this.OnExecute(0x0206, new Byte[1] { index });
        }

        /// <summary>
        /// 设置Inner温度-temp
        /// </summary>
        /// <param name="temperature"></param>
        /// <returns></returns>
        public iResponse SetTemperature(Temperature temperature)
        {
            // Converts to Celsius first, so callers may pass any unit; the value is then narrowed
            // to Single.
            Byte[] tem = DataConverter.GetBytes((Single)temperature.ToUnit(TemperatureUnit.C).Value);

            // The four temperature bytes are placed in reverse of the order GetBytes returns them,
            // and the last four speed bytes are fixed constants written as is. The frame keeps the
            // 9-byte shape of SetAutoControl.
            return this.OnExecute(0x0258, new Byte[9] { 0x01, //控制类型
                    tem[3], 
                    tem[2], 
                    tem[1], 
                    tem[0],//inner 温度 单位℃
                    0x42, 0x48, 0x00, 0x00});//speed

        }

        /// <summary>
        /// 轴向校准值设置
        /// </summary>
        /// <returns></returns>
        public iResponse SetAxialCalibrationData(ControllerAxialCalData data)
        {
            // Builds the axial calibration frame for code 0x0283.
            List<Byte> list = new List<byte>();
            // The first byte marks the data origin: 0x46 for Manufactor and 0x55 for any other
            // TypeOfUse value.
            if (data.DataType == TypeOfUse.Manufactor)
            {
                list.Add(0x46);
            }
            else
            {
                list.Add(0x55);
            }
            // The unit is looked up by its ToString name in UnitCollection.Units, and its value is
            // narrowed to UInt16.
            list.AddRange(DataConverter.GetBytes((UInt16)UnitCollection.Units[data.Unit.ToString()].Value));
            list.AddRange(DataConverter.GetBytes((Single)data.Tair));
            // The count is cast to a byte, so 256 would wrap to 0. The loops below write each list
            // in full regardless of this count, so the lists must match it for the board to read
            // the frame correctly.
            list.Add((Byte)(data.CalPointCount));
            // Lists are written as whole blocks, not interleaved: all set points, then all OL, OM
            // and OH values. With n points the frame is 12 + 16n bytes, for example 60 for n = 3.
            for (int i = 0; i < data.SetPointList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.SetPointList[i]));
            }
            for (int i = 0; i < data.OLList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.OLList[i]));
            }
            for (int i = 0; i < data.OMList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.OMList[i]));
            }
            for (int i = 0; i < data.OHList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.OHList[i]));
            }
            // The date takes 4 bytes: year as UInt16, then month and day as one byte each.
            list.AddRange(DataConverter.GetBytes((UInt16)data.CalDate.Year));
            list.Add((Byte)data.CalDate.Month);
            list.Add((Byte)data.CalDate.Day);

            return this.OnExecute(0x0283, list.ToArray());
        }

        /// <summary>
        /// 环境温度校准值设置
        /// </summary>
        /// <returns></returns>
        public iResponse SetRefCalibrationData(ControllerRefCalData data)
        {
            // Same layout as the axial frame without Tair and with two lists: T-ref values, then
            // Tint values. That gives 8 + 8n bytes under code 0x021C, for example 24 for n = 2.
            List<Byte> list = new List<byte>();
            if (data.DataType == TypeOfUse.Manufactor)
            {
                list.Add(0x46);
            }
            else
            {
                list.Add(0x55);
            }
            // Same unit lookup and UInt16 narrowing as in SetAxialCalibrationData.
            list.AddRange(DataConverter.GetBytes((UInt16)UnitCollection.Units[data.Unit.ToString()].Value));
            // As in the axial frame, this byte count is independent of how many list entries the
            // loops write.
            list.Add((Byte)(data.CalPointCount));
            for (int i = 0; i < data.TRefList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.TRefList[i]));
            }
            for (int i = 0; i < data.TintList.Count; i++)
            {
                list.AddRange(DataConverter.GetBytes((Single)data.TintList[i]));
            }
            list.AddRange(DataConverter.GetBytes((UInt16)data.CalDate.Year));
            list.Add((Byte)data.CalDate.Month);
            list.Add((Byte)data.CalDate.Day);

            return this.OnExecute(0x021C, list.ToArray());
        }

        #endregion

        #region 实现IDevice接口方法

        // IDevice 成员

        public override Boolean IsExist()
        {
            // Defers entirely to the base presence check.
            return base.IsExist();
        }

        /// <summary>
        /// Returns the Name set in ConstructDefaultInfo unless something assigns it later.
        /// </summary>
        public override string GetName()
        {
            return base.Name;
        }


        public override String GetSN()
        {
            // Returns the base SN as is, with no query sent to the board.
            return (base.SN);
        }

        #endregion
    }

}
