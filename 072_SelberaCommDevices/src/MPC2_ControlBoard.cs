/*
 * Drives an MPC2 control board through request/response exchanges made by OnExecute, and decodes
 * its gas-control live data. Every constructor ends in ConstructDefaultInfo, which fixes the
 * serial defaults, timeouts, addressing and ASCII encoding before any request is sent. The text
 * getters turn reply bytes into strings, the setters send ASCII or packed bytes, and GetLiveData
 * sends a type byte and a flag byte and passes the reply to GasBoardLiveData.TryParse. TryParse
 * reads a fixed 68-byte header into a fresh struct, then, by data type, fills one of three objects
 * held in static fields, so every GasBoardLiveData value sees the same latest calibration, voltage
 * or temperature readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.MPC2;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using XBitConverter = Selbera.Domain.DataProcessing.DataConverter;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Each constructor runs ConstructDefaultInfo after the base constructor, so its settings are
    /// applied once the base has finished.
    /// </summary>
    public class MPC2_ControlBoard : CPPIBaseDevice
    {
        private char[] eofChars = new char[2] { '\r', '\n' };
        private Encoding encoding = Encoding.ASCII;
        #region construction
        public MPC2_ControlBoard(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public MPC2_ControlBoard(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public MPC2_ControlBoard(string serialPortName, int baudrate, int databits,
            System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Passes 115200 baud, 8 data bits, one stop bit and no parity to the base as serial
        /// defaults; ConstructDefaultInfo then registers the same values again.
        /// </summary>
        public MPC2_ControlBoard(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(true, true, true, 115200, 8,
                    System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None))
        {
            ConstructDefaultInfo();
        }

        public MPC2_ControlBoard(Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public MPC2_ControlBoard(Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Shared setup for all constructors: 115200-8-N-1 defaults, a 1000 ms request timeout, a
        /// 50 ms receive-idle timeout, Address 1, Control 2 and a RetryTimeSpan of 50. It replaces
        /// Policy with a new iPolicy before setting the timeouts, so any policy the base held is
        /// discarded.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(
                true, true, true,
                115200, 8, System.IO.Ports.StopBits.One, System.IO.Ports.Parity.None));
            this.Name = "P25-MPC2_ControlBoard";
            this.Policy = new iPolicy();
            Policy.RequestTimeOut = 1000;
            Policy.ReceiveIdleTimeOut = 50; // 50ms
            this.Address =1;
            this.Control =2;
            this.RetryTimeSpan = 50;
            // The encoding is changed on the client's existing Settings object, then that object
            // is passed back through SetCommSettings; editing Settings alone does not call that
            // method.
            this.CommInstance.Settings.Encoding = System.Text.Encoding.ASCII;
            this.CommInstance.SetCommSettings(this.CommInstance.Settings);
        }
        #endregion
        #region 基础级(模拟)通讯模块信息的读取 1~10
        /// <summary>
        /// Reads the device type as text, using the reply-parser pattern shared by the string
        /// getters below. The reply bytes are decoded as ASCII, every NUL is removed wherever it
        /// appears, and success is always reported, so an empty reply gives an empty string. The
        /// getter and setter for one field use adjacent numbers, 2 and 3 here.
        /// </summary>
        public iResponse<string> GetDeviceType()
        {
            return OnExecute(
                delegate(byte[] returnvalue, out string result)
                {
                    result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                    return true;
                }, 2);
        }

        /// <summary>
        /// Sends the text as ASCII with no terminator or length prefix; Encoding.ASCII turns any
        /// character outside ASCII into '?'.
        /// </summary>
        public iResponse SetDeviceType(string type)
        {
            byte[] value = Encoding.ASCII.GetBytes(type);
            return OnExecute(3, value);
        }

        /// <summary>
        /// Same decoding as GetDeviceType, sent with 4; SetSerialNumber is its counterpart on 5.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return OnExecute(
                 delegate(byte[] returnvalue, out string result)
                 {
                     result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                     return true;
                 },4);
        }

        /// <summary>
        /// Encodes like SetDeviceType: raw ASCII bytes, with non-ASCII characters becoming '?'.
        /// </summary>
        public iResponse SetSerialNumber(string sn)
        {
            byte[] value = Encoding.ASCII.GetBytes(sn);
            return OnExecute(5, value);
        }

        /// <summary>
        /// Decodes like GetDeviceType, sent with 6.
        /// </summary>
        public iResponse<string> GetFirmwareVersion()
        {
            return OnExecute(
                 delegate(byte[] returnvalue, out string result)
                 {
                     result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                     return true;
                 }, 6);
        }

        /// <summary>
        /// Unlike the other string getters, an empty result after NUL removal is reported as a
        /// parse failure, so a reply made only of NUL bytes does not count as a hardware version.
        /// </summary>
        public iResponse<string> GetHardwareVersion()
        {
            return OnExecute(
                 delegate(byte[] returnvalue, out string result)
                 {
                     result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                     if (string.IsNullOrEmpty(result))
                         return false;
                     else
                         return true;
                 }, 8);
        }

        /// <summary>
        /// Decodes like GetDeviceType, sent with 10; SetLable writes the same field on 11.
        /// </summary>
        public iResponse<string> GetLable()
        {
            return OnExecute(
                 delegate(byte[] returnvalue, out string result)
                 {
                     result = Encoding.ASCII.GetString(returnvalue).Replace("\0", "");
                     return true;
                 }, 10);
        }

        public iResponse SetLable(string lable)
        {
            byte[] value = Encoding.ASCII.GetBytes(lable);
            return OnExecute(11, value);
        }

        public iResponse<DateTime> GetProductionDate()
        {
            return new iResponse<DateTime>(new List<iResult>(), DateTime.Now);
        }

        public iResponse SetProductionDate(DateTime date)
        {
            return new iResponse();
        }
        #endregion

        #region 气体控制通讯模块
        /// <summary>
        /// Builds a two-byte request: byte 0 is the live data type and byte 1 carries isStabled in
        /// bit 0, so Calibration with isStabled true sends {(byte)Calibration, 0x01}. The reply
        /// goes through GasBoardLiveData.TryParse, which also refreshes the static calibration,
        /// voltage or temperature object chosen by the type byte in the reply.
        /// </summary>
        public iResponse<GasBoardLiveData> GetLiveData(GasBoardLiveDataType liveDataType,bool isStabled)
        {
            GasBoardLiveData liveData=new GasBoardLiveData();
            List<byte> value = new List<byte>();
            value.Add((byte)liveDataType);
            byte sp1 = 0;
            if (isStabled)
                sp1 |= 0x01;
            value.Add(sp1);
            return OnExecute(delegate(byte[] returnvalue, out GasBoardLiveData result)
            {
                // A failed parse is reported as a failure. The result still holds whatever fields
                // were filled before the failure, with the rest left at their defaults.
                bool parsed = GasBoardLiveData.TryParse(returnvalue, out liveData);
                result = liveData;
                // A result whose ToString() is null or empty is rejected, as well as a failed
                // parse.
                if (!parsed || string.IsNullOrEmpty(result.ToString()))
                    return false;
                else
                    return true;
            }, 500, value.ToArray());
        }

        /// <summary>
        /// Packs 13 bytes: vIn, vOut and pwm as 4-byte floats in that order, converted with the
        /// same false flag the live-data parsers use, followed by the valves byte. That puts vIn at
        /// bytes 0-3, vOut at 4-7, pwm at 8-11 and valves at 12.
        /// </summary>
        public iResponse SetToManualControlMode(float vIn, float vOut, float pwm, byte valves)
        {
            List<byte> value = new List<byte>();
            value.AddRange(XBitConverter.GetBytes(vIn,false));
            value.AddRange(XBitConverter.GetBytes(vOut,false));
            value.AddRange(XBitConverter.GetBytes(pwm,false));
            value.Add(valves);
            return OnExecute(603, value.ToArray());
        }

        /// <summary>
        /// Sends a single flag byte, bit 0 for the external return-zero valve and bit 1 for the
        /// cooling fan, so both open gives 0x03 and both closed gives 0x00.
        /// </summary>
        public iResponse SetOutputComponent(bool isExtReturnZeroValveOpen, bool isCoolingFanOpen)
        {
            byte value = 0x00;
            if (isExtReturnZeroValveOpen)
                value |= 0x01;
            if (isCoolingFanOpen)
                value |= 0x02;
            return OnExecute(603, new byte[] { value });
        }
        #endregion
    }
}

namespace Selbera.Comm.Devices.MPC2
{
    /// <summary>
    /// Plain holder pairing a slew-rate mode with a numeric value and its unit; nothing here checks
    /// that the three agree.
    /// </summary>
    public class ControlSlewrate
    {
        public ControlSlewrateMode Mode { get; set; }

        public double Value { get; set; }

        public Selbera.Domain.Unit Unit { get; set; }
    }

    /// <summary>
    /// Holds six raw pressure readings that only Parse can set, since every setter is private.
    /// </summary>
    public class GasCalibrationLiveData
    {
        private float _IPMHRaw;
        private float _IPMLRaw;
        private float _BPMRaw;
        private float _PSupplyRaw;
        private float _VSupplyRaw;
        private float _EPMRaw;

        public float IPMHRaw_kPa
        {
            get { return _IPMHRaw; }
            private set { _IPMHRaw = value; }
        }

        public float IPMLRaw_kPa
        {
            get { return _IPMLRaw; }
            private set { _IPMLRaw = value; }
        }

        public float BPMRaw_kPa
        {
            get { return _BPMRaw; }
            private set { _BPMRaw = value; }
        }

        public float PSupplyRaw_kPa
        {
            get { return _PSupplyRaw; }
            private set { _PSupplyRaw = value; }
        }

        public float VSupplyRaw_kPa
        {
            get { return _VSupplyRaw; }
            private set { _VSupplyRaw = value; }
        }

        public float EPMRaw_kPa
        {
            get { return _EPMRaw; }
            private set { _EPMRaw = value; }
        }

        /// <summary>
        /// Reads six consecutive 4-byte floats from startIndex, 24 bytes in all: IPMH at +0, IPML
        /// +4, BPM +8, PSupply +12, VSupply +16 and EPM +20. A null target skips the read entirely,
        /// so a short block throws nothing in that case.
        /// </summary>
        public static void Parse(GasCalibrationLiveData calLiveData, byte[] block,int startIndex)
        {
            if (calLiveData != null)
            {
                calLiveData.IPMHRaw_kPa = XBitConverter.ToSingle(block, startIndex, false);
                calLiveData.IPMLRaw_kPa = XBitConverter.ToSingle(block, startIndex + 4, false);
                calLiveData.BPMRaw_kPa = XBitConverter.ToSingle(block, startIndex + 8, false);
                calLiveData.PSupplyRaw_kPa = XBitConverter.ToSingle(block, startIndex + 12, false);
                calLiveData.VSupplyRaw_kPa = XBitConverter.ToSingle(block, startIndex + 16, false);
                calLiveData.EPMRaw_kPa = XBitConverter.ToSingle(block, startIndex + 20, false);
            }
        }
    }

    /// <summary>
    /// Decoded form of one live-data reply. Its instance fields are filled only by TryParse, while
    /// the calibration, voltage and temperature objects are static, so each value of this struct
    /// exposes the same shared instances, overwritten by the latest parse of the matching type.
    /// </summary>
    public struct GasBoardLiveData
    {
        /// <summary>
        /// Allocated once when the type is initialised; TryParse writes into these objects rather
        /// than creating new ones.
        /// </summary>
        private static GasCalibrationLiveData _CalibrationLiveData = new GasCalibrationLiveData();
        private static GasVoltageLiveData _VoltageLiveData = new GasVoltageLiveData();
        private static GasTemperatureLiveData _TemperatureLiveData = new GasTemperatureLiveData();
        /// <summary>
        /// s_IsTest, s_TestExceptionBytes and s_Pressure_kPa affect only TryParse; with s_IsTest
        /// false, as initialised, TryParse reads the pressure and exception bytes from the block.
        /// </summary>
        private static bool s_IsTest = false;
        private static byte[] s_TestExceptionBytes = new byte[] { 0, 0, 0, 0, 0, 0 };
        private static float s_Pressure_kPa = 5.41f;

        private GasBoardLiveDataType _liveDataType;
        /// <summary>
        /// 控制器工作状态
        /// </summary>
        private ControllerRunningStatus _ctrlStatus;
        /// <summary>
        /// 表征模块切换进度的数值,一般用于模块切换时表征进度,执行模块切换指令之后，该值维0，切换完成之
        /// 后恢复；
        /// </summary>
        private byte _ctrlExecutingProgress;
        /// <summary>
        /// 压力自动控制时的选择的压力模块,命令CURRENT_EXE_STAT=2时该状态值有效；
        /// </summary>
        private byte _currentCtrlModuleIndex;
        /// <summary>
        /// 状态压力模块是否在线
        /// </summary>
        private byte _modulesStatus;
        /// <summary>
        /// 气压控制所选择的气压类型
        /// </summary>
        private PressureType _pType;
        /// <summary>
        /// 当前气体控制气压(原型台当前压力标准，单位保持不变)
        /// </summary>
        private float _pressure;
        /// <summary>
        /// 当前气压控制目标压力
        /// </summary>
        private float _target;
        /// <summary>
        /// 高量程CPPI模块压力值
        /// </summary>
        private float _HighPMPressure_kPa;
        /// <summary>
        /// 低量程CPPI模块压力值
        /// </summary>
        private float _LowPMPressure_kPa;
        /// <summary>
        /// 外部正压源压力
        /// </summary>
        private float _PSupply_kPa;
        /// <summary>
        /// 外部负压源压力
        /// </summary>
        private float _VSupply_kPa;
        /// <summary>
        /// 外部参考压力值
        /// </summary>
        private float _ExtPMPressue_kPa;
        /// <summary>
        /// 大气压
        /// </summary>
        private float _BPMPressure_kPa_Abs;
        /// <summary>
        /// 输入到比例阀的电压值，f=32768/0.8*value+32768
        /// </summary>
        private float _VIn;
        /// <summary>
        /// 输入到电机驱动模块的电压值，f=32768/0.8*value+32768
        /// </summary>
        private float _VOut;
        /// <summary>
        /// 电机驱动模块PWM占空比
        /// </summary>
        private float _PumpPWM;
        /// <summary>
        /// 上一次读取该寄存器开始到现在各数字输出口的状态。
        /// bit7~bit0:
        /// 0x00:IV阀; //
        /// 0x01:V1阀; //放空阀
        /// 0x02:V2阀; //内源阀
        /// 0x04:V3阀; //外源阀
        /// 0x08:V4阀; //内种阀
        /// 0x10:V5阀; //外种阀
        /// 0x20:V6阀; //表内外连通阀
        /// 0x40:隔离阀
        /// 0x80:主泵供电指示
        /// </summary>
        private byte _DO1;
        /// <summary>
        /// 0x00:电池在线
        /// 0x01:气泵工作
        /// 0x02:阀组在线
        /// 0x04:故障声音有效
        /// 0x08:数据有效
        /// </summary>
        private byte _DO2;
        /// <summary>
        /// 0x00:前门状态
        /// 0x01:测试信号状态
        /// a-3bit:数据输入口输出电平值
        /// </summary>
        private byte _DI;
        /// <summary>
        /// 切换值状态
        /// 该命令返回两个字节;第一个字节表示开关值的状态:
        /// Bit 0-开关状态;1-开断状态;0-闭合状态;
        /// 如果该位为1;则表示开关值的实际物理状态与设备端启动的设置的开关一致;反之如果该位为0,则表示开关值的实际物理状态为设备端启动所开始设置的取反
        /// Bit 1-开关值类型:1-为常开;0-为常闭
        /// Bit 2 - 开关值类型:1-为瞬时;0-为保持
        /// 第二个字节表示实际开关值的比较值;红包表示实际气压值与开关值之差，而不是实际气压。
        /// </summary>
        private byte _switchStatusByte;
        /// <summary>
        /// 开关实际的比较值，红包表示实际气压值与开关值之差，而不是实际气压。
        /// </summary>
        private float _SwitchActionValue;
        /// <summary>
        /// 外部放空阀开启百分比f=100*value
        /// </summary>
        private float _ExtVentValveOpenedRatio;
        /// <summary>
        /// 控制器运行是模块的故障异常信息
        /// </summary>
        private GasBoardLiveDataException _exception;

        /// <summary>
        /// 数据类型
        /// </summary>
        public GasBoardLiveDataType LiveDataType
        {
            get { return _liveDataType; }
            private set { _liveDataType = value; }
        }

        /// <summary>
        /// 控制器工作状态
        /// </summary>
        public ControllerRunningStatus CtrlStatus
        {
            get { return _ctrlStatus; }
            private set { _ctrlStatus = value; }
        }

        /// <summary>
        /// 表征模块切换进度的数值
        /// 一般用于模块切换时表征进度,执行模块切换指令之后，该值维0，切换完成之后恢复；
        /// </summary>
        public byte CtrlExecutingProgress
        {
            get { return _ctrlExecutingProgress; }
            set { _ctrlExecutingProgress = value; }
        }

        /// <summary>
        /// 压力自动控制时的选择的压力模块
        /// 命令CURRENT_EXE_STAT=2时该状态值有效；
        /// </summary>
        public byte CurrentCtrlModuleIndex
        {
            get { return _currentCtrlModuleIndex; }
            set { _currentCtrlModuleIndex = value; }
        }

        /// <summary>
        /// True when the module index, whose top bit TryParse has already masked off, is 0.
        /// </summary>
        public bool IsCtrlModuleAuto
        {
            get
            {
                return _currentCtrlModuleIndex == 0;
            }
        }

        /// <summary>
        /// 状态压力模块是否在线
        /// </summary>
        public byte ModulesStatus
        {
            get { return _modulesStatus; }
            private set { _modulesStatus = value; }
        }

        /// <summary>
        /// 气压控制所选择的气压类型
        /// </summary>
        public PressureType CtrllingPressureType
        {
            get { return _pType; }
            private set { _pType = value; }
        }

        /// <summary>
        /// 当前气体控制气压(原型台当前压力标准，单位保持不变)
        /// </summary>
        public float Pressure
        {
            get { return _pressure; }
            internal set { _pressure = value; }
        }

        /// <summary>
        /// 当前气压控制目标压力
        /// </summary>
        public float Target
        {
            get { return _target; }
            private set { _target = value; }
        }
        /// <summary>
        /// 高量程CPPI模块压力值
        /// </summary>
        public float HighPMPressure_kPa
        {
            get => _HighPMPressure_kPa;
            internal set => _HighPMPressure_kPa = value;
        }

        /// <summary>
        /// 低量程CPPI模块压力值
        /// </summary>
        public float LowPMPressure_kPa
        {
            get => _LowPMPressure_kPa;
            internal set => _LowPMPressure_kPa = value;
        }

        /// <summary>
        /// 外部正压源压力
        /// </summary>
        public float PSupply_kPa
        {
            get => _PSupply_kPa;
            internal set => _PSupply_kPa = value;
        }

        /// <summary>
        /// 外部负压源压力
        /// </summary>
        public float VSupply_kPa
        {
            get => _VSupply_kPa;
            internal set => _VSupply_kPa = value;
        }

        /// <summary>
        /// 外部参考压力值
        /// </summary>
        public float ExtPMPressure_kPa
        {
            get => _ExtPMPressue_kPa;
            internal set => _ExtPMPressue_kPa = value;
        }

        /// <summary>
        /// 大气压
        /// </summary>
        public float BPMPressure_kPa_Abs
        {
            get => _BPMPressure_kPa_Abs;
            internal set => _BPMPressure_kPa_Abs = value;
        }

        /// <summary>
        /// 输入到比例阀的电压值
        ///f=32768/0.8*value+32768
        /// </summary>
        public float VIn
        {
            get => _VIn;
            private set => _VIn = value;
        }

        /// <summary>
        /// 输入到电机驱动模块的电压值
        /// f=32768/0.8*value+32768
        /// </summary>
        public float VOut
        {
            get => _VOut;
            private set => _VOut = value;
        }

        /// <summary>
        /// 电机驱动模块PWM占空比
        /// </summary>
        public float PumpPWM
        {
            get => _PumpPWM;
            private set => _PumpPWM = value;
        }

        /// <summary>
        /// 上一次读取该寄存器开始到现在各数字输出口的状态。
        /// bit7~bit0:
        /// 0x00:IV阀; //
        /// 0x01:V1阀; //放空阀
        /// 0x02:V2阀; //内源阀
        /// 0x04:V3阀; //外源阀
        /// 0x08:V4阀; //内种阀
        /// 0x10:V5阀; //外种阀
        /// 0x20:V6阀; //表内外连通阀
        /// 0x40:隔离阀
        /// 0x80:主泵供电指示
        /// </summary>
        public byte DO1
        {
            get => _DO1;
            private set => _DO1 = value;
        }

        /// <summary>
        /// 0x00:电池在线
        /// 0x01:气泵工作
        /// 0x02:阀组在线
        /// 0x04:故障声音有效
        /// 0x08:数据有效
        /// </summary>
        public byte DO2
        {
            get => _DO2;
            private set => _DO2 = value;
        }

        /// <summary>
        /// 0x00:前门状态
        /// 0x01:测试信号状态
        /// a-3bit:数据输入口输出电平值
        /// </summary>
        public byte DI
        {
            get => _DI;
            private set => _DI = value;
        }

        /// <summary>
        /// 切换值状态
        /// 该命令返回两个字节;
        /// 第一个字节表示开关值的状态:
        /// Bit 0-开关状态;1-开断状态;0-闭合状态;
        /// 如果该位为1;则表示开关值的实际物理状态与设备端启动的设置的开关一致;反之如果该位为0,则表        /// 示开关值的实际物理状态为设备端启动所开始设置的取反
        /// Bit 1-开关值类型:1-为常开;0-为常闭
        /// Bit 2 - 开关值类型:1-为瞬时;0-为保持
        /// 第二个字节表示实际开关值的比较值;
        /// 红包表示实际气压值与开关值之差，而不是实际气压。
        /// </summary>
        public byte SwitchStatusByte
        {
            get { return _switchStatusByte; }
            private set { _switchStatusByte = value; }
        }

        /// <summary>
        /// 开关实际的比较值
        /// 红包表示实际气压值与开关值之差，而不是实际气压。
        /// </summary>
        public float SwitchActionValue
        {
            get { return _SwitchActionValue; }
            private set { _SwitchActionValue = value; }
        }

        /// <summary>
        /// 外部放空阀开启百分比
        /// f=100*value
        /// </summary>
        public float ExtVentValveOpenedRatio
        {
            get => _ExtVentValveOpenedRatio;
            private set => _ExtVentValveOpenedRatio = value;
        }

        /// <summary>
        /// 控制器运行是模块的故障异常信息
        /// </summary>
        public GasBoardLiveDataException Exception
        {
            get { return _exception; }
            private set { _exception = value; }
        }

        private static GasCalibrationLiveData CalibrationLiveData
        {
            get { return _CalibrationLiveData; }
        }

        /// <summary>
        /// Returns the static shared object, not a copy, so its values change whenever a later
        /// TryParse decodes a Calibration reply; VoltageData and TemperatureData behave the same
        /// for their types.
        /// </summary>
        public GasCalibrationLiveData CalibrationData
        {
            get => _CalibrationLiveData;
        }

        private static GasVoltageLiveData VoltageLiveData
        {
            get { return _VoltageLiveData; }
        }
        public GasVoltageLiveData VoltageData
        {
            get => _VoltageLiveData;
        }
        private static GasTemperatureLiveData TemperatureLiveData
        {
            get { return _TemperatureLiveData; }
        }
        public GasTemperatureLiveData TemperatureData {
            get => _TemperatureLiveData;
        }

        /// <summary>
        /// ModulesStatus bits as read here: 0x01 IPMH, 0x02 IPML, 0x04 EPM, 0x08 outer BPM, 0x10
        /// PSupply, 0x20 VSupply, 0x40 inner BPM; bit 0x80 is not tested. For example, 0x49 means
        /// IPMH, outer BPM and inner BPM are online, so BPMOnline is true.
        /// </summary>
        public bool IPMHOnline
        {
            get
            {
                return (ModulesStatus & 0x01) == 0x01;
            }
        }

        public bool IPMLOnline
        {
            get
            {
                return (ModulesStatus & 0x02) == 0x02;
            }
        }

        public bool EPMOnline
        {
            get
            {
                return (ModulesStatus & 0x04) == 0x04;
            }
        }

        public bool BPMOuterOnline
        {
            get
            {
                return (ModulesStatus & 0x08) == 0x08;
            }
        }

        public bool PSupplyOnline
        {
            get
            {
                return (ModulesStatus & 0x10) == 0x10;
            }
        }

        public bool VSupplyOnline
        {
            get
            {
                return (ModulesStatus & 0x20) == 0x20;
            }
        }

        public bool BPMInnerOnline
        {
            get
            {
                return (ModulesStatus & 0x40) == 0x40;
            }
        }

        public bool BPMOnline
        {
            get
            {
                return BPMOuterOnline || BPMInnerOnline;
            }
        }

        /// <summary>
        /// True while CtrlStatus is CtrlModuleChanging and CtrlExecutingProgress is 0 to 99; a
        /// progress of 100 or more ends the change.
        /// </summary>
        public bool IsCtrlModuleChanging
        {
            get
            {
                return CtrlStatus == ControllerRunningStatus.CtrlModuleChanging
                && CtrlExecutingProgress >= 0 && CtrlExecutingProgress < 100;
            }
        }

        /// <summary>
        /// Tests bit 0 of DI; the other DI bits are not decoded here.
        /// </summary>
        public bool IsFrontDoorOpened
        {
            get
            {
                return (DI & 0x01) == 0x01;
            }
        }

        /// <summary>
        /// Bit 0 of SwitchStatusByte, returned as the number 0 or 1 rather than a bool.
        /// </summary>
        public byte SwitchTestSignalLevel
        {
            get
            {
                return (byte)(SwitchStatusByte & 0x01);
            }
        }

        /// <summary>
        /// Takes bits 1 and 2 of SwitchStatusByte as a value from 0 to 3: 0x06 gives (0x06 &gt;&gt;
        /// 1) &amp; 0x03 = 3, and 0x02 gives 1.
        /// </summary>
        public SwitchingValueType SwitchingValueType
        {
            get
            {
                return (SwitchingValueType)((SwitchStatusByte >> 1) & 0x03);
            }
        }

        /// <summary>
        /// DO1 bits as read by these properties: 0x01 vent, 0x02 V1, 0x04 V2, 0x08 V3, 0x10 V4,
        /// 0x20 V5, 0x40 V6, 0x80 IV. For example, DO1 = 0x81 makes VVentState and IVState true and
        /// all the others false.
        /// </summary>
        public bool VVentState
        {
            get => ((DO1) & 0x01) == 0x01;
        }

        public bool V1State {
            get => ((DO1) & 0x02) == 0x02;
        }
        public bool V2State {
            get => ((DO1) & 0x04) == 0x04;
        }
        public bool V3State {
            get => ((DO1) & 0x08) == 0x08;
        }
        public bool V4State {
            get => ((DO1) & 0x10) == 0x10;
        }
        public bool V5State {
            get => ((DO1) & 0x20) == 0x20;
        }
        public bool V6State {
            get => ((DO1) & 0x40) == 0x40;
        }
        public bool IVState {
            get => ((DO1) & 0x80) == 0x80;
        }

        /// <summary>
        /// Builds a new two-element array on each read, with the high-range module first and the
        /// low-range module second.
        /// </summary>
        public bool[] IPMOnlineStatuses
        {
            get
            {
                return new bool[2] { IPMHOnline, IPMLOnline };
            }
        }

        /// <summary>
        /// Decodes a reply into a default-initialised struct. Any exception raised while reading,
        /// such as an index past the end of a short block, makes the method return false. In that
        /// case live keeps the fields set before the failure and defaults for the rest, and a
        /// shared static object may be partly updated too.
        /// </summary>
        public static bool TryParse(byte[] block, out GasBoardLiveData live)
        {
            bool res= true;
            live = default(GasBoardLiveData);
            try
            {
                int index = 0;//起始下标
                // Bytes 0 to 5 are single-byte fields: type, status, progress, module index with
                // flag, module status and pressure type.
                live.LiveDataType = (GasBoardLiveDataType)block[index++];
                live.CtrlStatus = (ControllerRunningStatus)block[index++];
                live.CtrlExecutingProgress = block[index++];
                byte indexAndFlag = block[index++];
                // The low 7 bits form the module index; the top bit is dropped and not stored, so
                // 0x83 gives index 3.
                live.CurrentCtrlModuleIndex = (byte)(indexAndFlag & 0x7f);
                live.ModulesStatus = block[index++];
                live.CtrllingPressureType = (PressureType)block[index++];

                // Eleven 4-byte floats follow from offset 6, ending at offset 50, in this order:
                // Target, Pressure, high and low module, PSupply, VSupply, external, barometric,
                // VIn, VOut and PumpPWM.
                live.Target = XBitConverter.ToSingle(block, index, false);
                index += 4;
                // With s_IsTest set, Pressure comes from the static s_Pressure_kPa, which grows by
                // 0.0001 on every such parse; index still advances by 4 so later offsets stay
                // aligned.
                if (s_IsTest)
                {
                    live.Pressure = s_Pressure_kPa;
                    s_Pressure_kPa += 0.0001f;
                }
                else
                    live.Pressure = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.HighPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.LowPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.PSupply_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.VSupply_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.ExtPMPressure_kPa = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.BPMPressure_kPa_Abs = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.VIn = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.VOut = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.PumpPWM = XBitConverter.ToSingle(block, index, false);
                index += 4;
                // Offsets 50 to 53 hold the DO1, DO2, DI and switch status bytes, followed by two
                // floats at 54 and 58.
                live.DO1 = block[index++];
                live.DO2 = block[index++];
                live.DI = block[index++];
                live.SwitchStatusByte = block[index++];
                live.SwitchActionValue = XBitConverter.ToSingle(block, index, false);
                index += 4;
                live.ExtVentValveOpenedRatio = XBitConverter.ToSingle(block, index, false);
                index += 4;
                // Six exception bytes at offsets 62 to 67 are copied out and combined with the
                // online flags decoded from ModulesStatus, so ModulesStatus must already be set at
                // this point.
                byte[] exceptionBytes = new byte[6];
                if (s_IsTest)
                    Array.Copy(s_TestExceptionBytes, 0, exceptionBytes, 0, exceptionBytes.Length);
                else
                    Array.Copy(block, index, exceptionBytes, 0, exceptionBytes.Length);
                live.Exception = new GasBoardLiveDataException(exceptionBytes,
                    live.IPMHOnline, live.IPMLOnline, live.EPMOnline, live.PSupplyOnline,
                    live.VSupplyOnline, live.BPMOuterOnline);
                index += 6;

                // The header ends at offset 68, and the type byte then chooses a tail: Calibration
                // reads 24 bytes (up to 92), Voltage 40 (up to 108) and Temperature 8 (up to 76).
                // Any other type reads no tail, and index is not used after this.
                switch (live.LiveDataType)
                {
                    case GasBoardLiveDataType.Calibration:
                        GasCalibrationLiveData.Parse(GasBoardLiveData.CalibrationLiveData, block, index);
                        index += (6 * 4);
                        break;
                    case GasBoardLiveDataType.Voltage:
                        GasVoltageLiveData.Parse(GasBoardLiveData.VoltageLiveData, block, index);
                        index += (10 * 4);
                        break;
                    case GasBoardLiveDataType.Temperature:
                        GasTemperatureLiveData.Parse(GasBoardLiveData.TemperatureLiveData, block, index);
                        index += (2 * 4);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                res = false;
            }
            return res;
        }
    }

    /// <summary>
    /// Holds the pump speed and a valve-terminal temperature, set only through Parse.
    /// </summary>
    public class GasTemperatureLiveData
    {
        private float _PumpRPM;
        private float _sensorValveTerminalTemperature;

        public float PumpRPM
        {
            get => _PumpRPM;
            private set => _PumpRPM = value;
        }

        public float SensorValveTerminalTemperature
        {
            get { return _sensorValveTerminalTemperature; }
            private set { _sensorValveTerminalTemperature = value; }
        }

        /// <summary>
        /// Reads two 4-byte floats, pump RPM at startIndex and the temperature at +4; a null target
        /// reads nothing.
        /// </summary>
        public static void Parse(GasTemperatureLiveData liveData, byte[] block, int startIndex)
        {
            if (liveData != null)
            {
                liveData._PumpRPM = XBitConverter.ToSingle(block, startIndex, false);
                liveData.SensorValveTerminalTemperature = XBitConverter.ToSingle(block, startIndex + 4, false);
            }
        }
    }
    /// <summary>
    /// Ten supply-voltage readings. The first seven start as NaN and the last three as 0, so until
    /// the first Voltage parse the shared instance reports NaN for the first seven and 0 for the
    /// rest.
    /// </summary>
    public class GasVoltageLiveData
    {
        private float _VCC_D24V = Single.NaN;
        private float _VCC_D12V = Single.NaN;
        private float _VCC_D12V_ADJ = Single.NaN;
        private float _VCC_D7V = Single.NaN;
        private float _VCC_SOURCE_CDP7V = Single.NaN;
        private float _VCC_SOURCE_CDP7V1 = Single.NaN;
        private float _VCC_CDP7V = Single.NaN;
        private float _VCC_EX_CDP7V;
        private float _VCC_D5V;
        private float _A_3V3;

        public float VCC_D24V
        {
            get { return _VCC_D24V; }
            private set { _VCC_D24V = value; }
        }

        public float VCC_D12V
        {
            get { return _VCC_D12V; }
            private set { _VCC_D12V = value; }
        }

        public float VCC_D12V_ADJ
        {
            get { return _VCC_D12V_ADJ; }
            private set { _VCC_D12V_ADJ = value; }
        }


        public float VCC_D7V
        {
            get { return _VCC_D7V; }
            private set { _VCC_D7V = value; }
        }

        public float VCC_SOURCE_CDP7V
        {
            get
            {
                return _VCC_SOURCE_CDP7V;
            }
            private set { _VCC_SOURCE_CDP7V = value; }
        }

        public float VCC_SOURCE_CDP7V1
        {
            get
            {
                return _VCC_SOURCE_CDP7V1;
            }
            private set { _VCC_SOURCE_CDP7V1 = value; }
        }

        public float VCC_CDP7V
        {
            get { return _VCC_CDP7V; }
            private set { _VCC_CDP7V = value; }
        }

        public float VCC_EX_CDP7V
        {
            get { return _VCC_EX_CDP7V; }
            private set { _VCC_EX_CDP7V = value; }
        }

        public float VCC_D5V
        {
            get { return _VCC_D5V; }
            private set { _VCC_D5V = value; }
        }

        public float A_3V3
        {
            get { return _A_3V3; }
            private set { _A_3V3 = value; }
        }

        /// <summary>
        /// Reads ten consecutive 4-byte floats, 40 bytes from startIndex, in declaration order from
        /// VCC_D24V at +0 to A_3V3 at +36; a null target reads nothing.
        /// </summary>
        public static void Parse(GasVoltageLiveData liveData, byte[] block, int startIndex)
        {
            if (liveData != null)
            {
                liveData.VCC_D24V = XBitConverter.ToSingle(block, startIndex, false);
                liveData.VCC_D12V = XBitConverter.ToSingle(block, startIndex + 4, false);
                liveData.VCC_D12V_ADJ = XBitConverter.ToSingle(block, startIndex + 8, false);
                liveData.VCC_D7V = XBitConverter.ToSingle(block, startIndex + 12, false);
                liveData.VCC_SOURCE_CDP7V = XBitConverter.ToSingle(block, startIndex + 16, false);
                liveData.VCC_SOURCE_CDP7V1 = XBitConverter.ToSingle(block, startIndex + 20, false);
                liveData.VCC_CDP7V = XBitConverter.ToSingle(block, startIndex + 24, false);
                liveData.VCC_EX_CDP7V = XBitConverter.ToSingle(block, startIndex + 28, false);
                liveData.VCC_D5V = XBitConverter.ToSingle(block, startIndex + 32, false);
                liveData.A_3V3 = XBitConverter.ToSingle(block, startIndex + 36, false);
            }
        }
    }
}
