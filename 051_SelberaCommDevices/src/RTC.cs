/*
 * Drives an electrical tester over the connection types its base class supports, adding
 * device-specific reads and writes on top of ATCUBase. Text queries go through OnExecute with a
 * delegate that splits the first reply line on commas. CPPI commands are built as iCPPICommand
 * objects and sent through ElectricalTransmissionInstruction or ControlTransmissionInstruction;
 * the first reply string is Base64-decoded into a CDatagram and read at fixed block offsets. Most
 * getters send the same command 555 with payload {0, 2} and each pulls out a different field, so
 * reading several values costs one round trip apiece. Write commands are wrapped in a
 * DIAGnostic:ElECtricity:COMMand string and only checked for an error. IsExist identifies the
 * device from version strings, and ValidAllChangelDataString parses a semicolon-separated snapshot
 * of all channels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.CPPI;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ATCU.Data;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.IO.USB;
using AllElectricityData = Selbera.Comm.Devices.PCB.Data.AllElectricityData;
using ChannelData = Selbera.Comm.Devices.PCB.Data.ChannelData;
using VoltagePlusMinus = Selbera.Comm.Devices.PCB.Data.VoltagePlusMinus;
using TestProjectCode = Selbera.Comm.Devices.PCB.Data.TestProjectCode;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Connection handling and command sending come from ATCUBase, and every constructor below
    /// passes its arguments to it unchanged.
    /// </summary>
    [Serializable]
    public class RTC : ATCUBase
    {
		//电检仪USB标识符
        private static int _vid = 11801;	//USB检测电检仪的VID标识符
        private static int _pid = 878;	//USB检测电检仪的PID标识符

        /// <summary>
        /// Both identifiers are static, so they are shared by every RTC instance and by
        /// GetAllOnlineUSBDevices; setting VID or PID changes what every later search looks for.
        /// </summary>
        public static int VID
        {
            get { return RTC._vid; }
            set { RTC._vid = value; }
        }

        public static int PID
        {
            get { return RTC._pid; }
            set { RTC._pid = value; }
        }

        /// <summary>
        /// Starts from an empty list and lets USBDevice.Find fill it by reference using the current
        /// static VID and PID, so the result depends on what those properties hold at call time.
        /// </summary>
        public static List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            List<DeviceProperties> properties = new List<DeviceProperties>();
            USBDevice.Find(_vid, _pid, ref properties);
            return properties;
        }

        #region 构造函数
        //TCP连接请求
        public RTC(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        //TCP、UDP连接请求
        public RTC(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        //串口连接请求
        public RTC(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        //串口连接请求
        public RTC(string serialPortName)
            : base(serialPortName)
        {
        }

        //USB连接请求
        public RTC(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        //用自定义设置连接设备
        public RTC(CommSettings settings)
            : base(settings)
        {
        }

        //用已有的实例构造
        public RTC(ICommClient commInstance)
            : base(commInstance)
        {
        }

        /// <summary>
        /// Base defaults are applied first and the name is written last, so any Name the base sets
        /// is replaced by "ATCR"; swapping the two lines would undo that.
        /// </summary>
        protected override void ConstructDefaultInfo()
        {
            base.ConstructDefaultInfo();
            this.Name = "ATCR";
        }
        #endregion

        /// <summary>
        /// Sends the scalar measurement query and reads comma-separated field 17 of the first reply
        /// line as the value. Field 14 only has to parse as an integer for the read to count; the
        /// unit assigned is Ohm either way. Both checks must pass for true, and a false return can
        /// still leave Value set when only field 14 failed.
        /// </summary>
        public override iResponse<ValueUnitData> GetRefResistanceOriginalValue()
        {
            string returnValue = "MEASure:SCALar:AELectricity?";
            AnalyseReturnValueHandler<ValueUnitData> analyse = delegate(string[] returnvalues, out ValueUnitData Result)
            {
                Result = ValueUnitData.Empty;
                string[] returnValues = returnvalues[0].Split(',');
                if (returnValues.Length != 0)
                {
                    double value;
                    bool Correct = true;
                    if (iAnalyzer.ICStringToDouble(returnValues[17], out value))
                    {
                        Result.Value = value;
                    }
                    else
                    {
                        Correct = false;
                    }
                    int unit;
                    if (int.TryParse(returnValues[14], out unit))
                    {
                        Result.ValueUnit = ResistanceUnit.Ohm;
                    }
                    else
                    {
                        Correct = false;
                    }
                    if (Correct)
                    {
                        return true;
                    }
                }

                return false;
            };
            return this.OnExecute<ValueUnitData>(analyse, returnValue);
        }

        /// <summary>
        /// Same query and parsing as GetRefResistanceOriginalValue, except the value comes from
        /// field 16 of the reply line.
        /// </summary>
        public override iResponse<ValueUnitData> GetRefResistanceValue()
        {
            string returnValue = "MEASure:SCALar:AELectricity?";
            AnalyseReturnValueHandler<ValueUnitData> analyse = delegate(string[] returnvalues, out ValueUnitData Result)
            {
                Result = ValueUnitData.Empty;
                string[] returnValues = returnvalues[0].Split(',');
                if (returnValues.Length != 0)
                {
                    double value;
                    bool Correct = true;
                    if (iAnalyzer.ICStringToDouble(returnValues[16], out value))
                    {
                        Result.Value = value;
                    }
                    else
                    {
                        Correct = false;
                    }
                    int unit;
                    if (int.TryParse(returnValues[14], out unit))
                    {
                        Result.ValueUnit = ResistanceUnit.Ohm;
                    }
                    else
                    {
                        Correct = false;
                    }
                    if (Correct)
                    {
                        return true;
                    }
                }

                return false;
            };
            return this.OnExecute<ValueUnitData>(analyse, returnValue);
        }

        /// <summary>
        /// Asks for three 32-bit values with command 574 and an empty payload. The decoded block
        /// must hold at least 12 bytes, and the values are read four bytes apiece at offsets 0, 4
        /// and 8.
        /// </summary>
        public iResponse<uint[]> CPPI_GetEleComparisonResistanceData()
        {
            //参考值：PresetBQT 1  0 1 0 EleComparisonResistanceData 14 .
            iCPPICommand ICommand = new iCPPICommand(1, 574, new byte[0]);
            AnalyseReturnValueHandler<uint[]> analyse = delegate(string[] returnvalues, out uint[] result)
            {
                // Convert.FromBase64String throws on text that is not valid Base64, so the reply
                // must arrive Base64 encoded.
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length >= 12)
                {
                    result = new uint[3];
                    result[0] = DataConverter.ToUInt32(cdatagram.Block, 0, false);
                    result[1] = DataConverter.ToUInt32(cdatagram.Block, 4, false);
                    result[2] = DataConverter.ToUInt32(cdatagram.Block, 8, false);
                    return true;
                }
                else
                {
                    // A zero-filled array is still handed back on a short block, so the result
                    // always has three elements even when parsing fails.
                    result = new uint[3];
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Packs the first three elements of values into a 12-byte payload for command 573, four
        /// bytes each in the same order that CPPI_GetEleComparisonResistanceData reads. values
        /// needs at least three elements, and any extras are ignored.
        /// </summary>
        public iResponse CPPI_SetEleComparisonResistanceData(uint[] values)
        {
            List<byte> block = new List<byte>();
            block.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[0]), 0, 4));
            block.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[1]), 0, 4));
            block.AddRange(DataConverter.ByteReverse(BitConverter.GetBytes(values[2]), 0, 4));
            iCPPICommand ICommand = new iCPPICommand(1, 573, block.ToArray());
            return this.ElectricalTransmissionInstruction(ICommand);
        }

        /// <summary>
        /// Sends command 570 with the single byte 0xff, the same command CPPI_SetTestProjectCode
        /// uses for a project code. It goes out as a DIAGnostic text string carrying the Base64 of
        /// ICommand.Data, is only checked for an error, and uses the overload without an iPolicy.
        /// </summary>
        public iResponse CPPI_EndDiagnostic()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 570, new byte[]{0xff});
            string returnValue = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(ICommand.Data));
            return this.OnExecuteCheckError(returnValue);
        }

        public iResponse<double> CPPI_Get5VPositive()
        { 
            return CPPI_Get5Voltage(VoltagePlusMinus.Positive);
        }

        public iResponse<double> CPPI_Get5VNegative()
        {
            return CPPI_Get5Voltage(VoltagePlusMinus.Negative);
        }

        /// <summary>
        /// The getters that send command 555 with {0, 2} read one shared reply block at different
        /// offsets: 5, 13, 21 and 29 hold channel raw values, 37 the reference resistance, 45 a
        /// 4-byte status word, 49 the 24 V value, 53 the electricity temperature, 57 and 61 the 24
        /// V channel values, 65 and 69 the 2.5 V pair, 73 and 77 the 5 V pair, and 81 the 6 V
        /// value. Byte 0 holds state bits. Each 4-byte single is widened to double.
        /// </summary>
        public iResponse<double> CPPI_Get5Voltage(VoltagePlusMinus value)
        {            
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    // Any value other than Positive, not only Negative, selects offset 77.
                    if (VoltagePlusMinus.Positive == value)
                        result = DataConverter.ToSingle(cdatagram.Block, 73, false);
                    else
                        result = DataConverter.ToSingle(cdatagram.Block, 77, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction<double>(ICommand, analyse);
        }

        public iResponse<double> CPPI_Get2_5VNegative()
        {
            return CPPI_Get2_5Voltage(VoltagePlusMinus.Negative);
        }

        public iResponse<double> CPPI_Get2_5VPositive()
        {
            return CPPI_Get2_5Voltage(VoltagePlusMinus.Positive);
        }

        /// <summary>
        /// Same reply as CPPI_Get5Voltage, reading offset 65 for Positive and 69 for any other
        /// value.
        /// </summary>
        public iResponse<double> CPPI_Get2_5Voltage(VoltagePlusMinus value)
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    if (VoltagePlusMinus.Positive == value)
                        result = DataConverter.ToSingle(cdatagram.Block, 65, false);
                    else
                        result = DataConverter.ToSingle(cdatagram.Block, 69, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction<double>(ICommand, analyse);
        }

        /// <summary>
        /// Close sends a one-byte payload of 0 to command 914 and every other state sends 1. The
        /// command goes out as a DIAGnostic text string with iPolicy(3000, 400, 3) instead of the
        /// policy-free overload used by CPPI_EndDiagnostic.
        /// </summary>
        public iResponse CPPI_Set24VOpenCloseState(OpenCloseState value)
        {
            iCPPICommand ICommand;
            if (value == OpenCloseState.Close)
                ICommand = new iCPPICommand(1, 914, new byte[1]);
            else
                ICommand = new iCPPICommand(1, 914, new byte[1]{1});
            string returnValue = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(ICommand.Data));
            return this.OnExecuteCheckError(new iPolicy(3000, 400, 3), returnValue);
        }

        /// <summary>
        /// Reads the 24 V value as the single at offset 49 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_Get24Voltage()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 49, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction<double>(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 57 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_Get24VChAValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 57, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 61 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_Get24VChBValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 61, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 81 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_Get6Voltage()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 81, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// This wrapper, the three below it and CPPI_GetDS2431State differ only in the character
        /// index they pass to CPPI_GetEleCtricityState.
        /// </summary>
        public iResponse<bool> CPPI_GetAD7190State()
        {
            return CPPI_GetEleCtricityState(18);
        }

        public iResponse<bool> CPPI_GetAD7193State()
        {
            return CPPI_GetEleCtricityState(25);
        }

        public iResponse<bool> CPPI_GetMEMORY_ERRState()
        {
            return CPPI_GetEleCtricityState(22);
        }

        public iResponse<bool> CPPI_GetAD5700State()
        {
            return CPPI_GetEleCtricityState(26);
        }

        /// <summary>
        /// Reads the status word at offset 45 and maps index to a bit. The loop writes the BitArray
        /// backwards, so character i holds bit 31 - i of the buffer returned by
        /// DataConverter.ByteReverse. For index 18 that is bit 13, which BitArray takes from buffer
        /// byte 1, bit 5. The result is true when that bit is 0, the reverse of CPPI_GetStateCode.
        /// index must lie in 0..31 for a 4-byte buffer.
        /// </summary>
        public iResponse<bool> CPPI_GetEleCtricityState(int index)
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<bool> analyse = delegate(string[] returnvalues, out bool result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length >= 45)
                {
                    byte[] StateByteBuffer = DataConverter.ByteReverse(cdatagram.Block, 45, 4);
                    BitArray state = new BitArray(StateByteBuffer);
                    // BitArray numbers its bits from the least significant bit of byte 0 upward,
                    // so a 4-byte buffer gives 32 entries and 32 characters.
                    char[] StateCharBuffer = new char[state.Length];
                    for (int i = 0; i < state.Length; i++)
                    {
                        if (state[state.Length - i-1])
                        {
                            StateCharBuffer[i] = '1';
                        }
                        else
                        {
                            StateCharBuffer[i] = '0';
                        }
                    }
                    if (StateCharBuffer[index] == '0')
                        result = true;
                    else
                        result = false;
                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 53 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_GetEleCtricityTemperature()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 53, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Unlike the other reads, this one uses command 503 with a fixed 9-byte payload. It is
        /// sent through ControlTransmissionInstruction rather than
        /// ElectricalTransmissionInstruction.
        /// </summary>
        public iResponse<double> CPPI_GetEnvironmentTemperature()
        {
            //PresetBQT 1 0 0 3 15 Ticket 128 0 0 27 0 Data 24 0 0 0 39 15 0 0 39 15.
            iCPPICommand ICommand = new iCPPICommand(1, 503, new byte[]{0, 0, 0, 39, 15, 0, 0, 39, 15});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                // This reply must hold at least 59 bytes, and the value is the single at offset
                // 27.
                if (cdatagram.Block.Length >= 59)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 27, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ControlTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Position 6 counted from the most significant bit of byte 0, which is the bit with value
        /// 2.
        /// </summary>
        public iResponse<bool> CPPI_GetResistanceState()
        {
            return CPPI_GetStateCode(6);
        }

        /// <summary>
        /// Renders byte 0 of the command 555 block as eight binary digits, padded on the left so
        /// character 0 is the most significant bit; Index i therefore selects bit 7 - i. For
        /// block[0] = 0x02 the text is "00000010", which gives true only for Index 6. Unlike
        /// CPPI_GetEleCtricityState, a set bit yields true. Index must be 0..7.
        /// </summary>
        public iResponse<bool> CPPI_GetStateCode(int Index)
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<bool> analyse = delegate(string[] returnvalues, out bool result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length>0)
                {
                    string str = Convert.ToString(cdatagram.Block[0], 2).PadLeft(8, '0');
                    char[] state = str.ToCharArray();
                    if (state[Index] == '0')
                        result = false;
                    else
                        result = true;

                    return true;
                }
                else
                {
                    result = false;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 37 of the command 555 block; this guard accepts a block of exactly 45
        /// bytes, while most siblings need more than 45.
        /// </summary>
        public iResponse<double> CPPI_GetRefResistanceOriginalValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length >= 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 37, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Character index 15 of the status word at offset 45, with the same clear-bit-means-true
        /// rule.
        /// </summary>
        public iResponse<bool> CPPI_GetDS2431State()
        {
            return CPPI_GetEleCtricityState(15);
        }

        /// <summary>
        /// The enum's integer value is cast to one byte, so only codes 0..255 fit the payload. It
        /// reuses command 570, which CPPI_EndDiagnostic sends with 0xff, and waits with
        /// iPolicy(5000, 800, 4).
        /// </summary>
        public iResponse CPPI_SetTestProjectCode(TestProjectCode code)
        {
            int tmp = Convert.ToInt32(code);
            byte x = (byte)tmp;
            iCPPICommand ICommand = new iCPPICommand(1, 570, new byte[]{x});
            string returnValue = string.Format("DIAGnostic:ElECtricity:COMMand \"{0}\"", Convert.ToBase64String(ICommand.Data));
            return this.OnExecuteCheckError(new iPolicy(5000, 800, 4), returnValue);
        }

        /// <summary>
        /// Single at offset 5 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_GetChAOriginalValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 5, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 13 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_GetChBOriginalValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 13, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 21 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_GetChAColdOriginalValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 21, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        /// <summary>
        /// Single at offset 29 of the command 555 block.
        /// </summary>
        public iResponse<double> CPPI_GetChBColdOriginalValue()
        {
            iCPPICommand ICommand = new iCPPICommand(1, 555, new byte[]{0, 2});
            AnalyseReturnValueHandler<double> analyse = delegate(string[] returnvalues, out double result)
            {
                CDatagram cdatagram = new CDatagram(System.Convert.FromBase64String(returnvalues[0]));
                if (cdatagram.Block.Length > 45)
                {
                    result = DataConverter.ToSingle(cdatagram.Block, 29, false);
                    return true;
                }
                else
                {
                    result = 0;
                    return false;
                }
            };
            return this.ElectricalTransmissionInstruction(ICommand, analyse);
        }

        #region 内部私有函数定义

        #region 识别设备类型，检测设备是否在线
        /// <summary>
        /// The four identification helpers upper-case the version text and look for a substring
        /// anywhere in it, so "xrtc-1" counts as RTC. One string can match more than one helper.
        /// </summary>
        private bool isATC(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("ATC"))
                return true;
            else
                return false;
        }

        private bool isRTC(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("RTC"))
                return true;
            else
                return false;
        }

        private bool isUTC(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("UTC"))
                return true;
            else
                return false;
        }

        private bool isGTC(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("GTC"))
                return true;
            else
                return false;
        }

        /// <summary>
        /// A version that names RTC is accepted at once, so text that also contains ATC still
        /// counts as RTC. If the version names GTC, ATC or UTC instead, the controller version is
        /// queried once and must name RTC. A failed query or any other text gives false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> ir = this.GetVersion();
            if (ir.IsCorrect)
            {
                if (this.isRTC(ir.Result))
                {
                    return true;
                }
                else if (isGTC(ir.Result) || isATC(ir.Result) || isUTC(ir.Result))
                {
                    //电检仪灌入电检程序以后会出这种情况，发送版本号查询出的主控版本,拿主控识别,有时候需要发送多次
                    iResponse<string> ir1 = this.GetVersion_Controller();
                    if (ir1.IsCorrect && (this.isRTC(ir1.Result)))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Parses a snapshot split on ';' into at least four segments: 0 and 1 for CH1 and CH2, 2
        /// for EXT, and 3 for the supply and temperature values; later segments are ignored. Fields
        /// are indexed directly, so channel segments need 7 comma-separated fields, an enabled EXT
        /// segment 6 fields, and segment 3 ten. A number that fails to parse leaves that property
        /// unset.
        /// </summary>
        protected override bool ValidAllChangelDataString(string str, out AllElectricityData result)
        {
            // result is cleared first so every false return leaves it null.
            result = null;
            if (string.IsNullOrEmpty(str))
                return false;
            string[] StringCollection = str.Split(';');
            if (StringCollection.Length >= 4)
            {
                result = new AllElectricityData();
                result.CH1 = new ChannelData();
                result.CH2 = new ChannelData();
                result.EXT = new ChannelData();
                // The list holds the same objects as result.CH1 and result.CH2, so the loop fills
                // the result through it. EXT is left out because its segment has a different
                // layout.
                List<ChannelData> Channels = new List<ChannelData>();
                Channels.Add(result.CH1);
                Channels.Add(result.CH2);

                int StringIndex = 0;
                double value;

                foreach (var Channel in Channels)
                {
                    // Field order per channel is 0 PV unit ID, 1 PV, 2 SV unit ID, 3 SV, 4 TV, 5
                    // Extra1, 6 Extra2. A unit ID that GetUnitByID does not recognise becomes
                    // Unit.unknown.
                    string[] ChannelParame = StringCollection[StringIndex].Split(',');
                    Unit PVUnit;
                    if (!GetUnitByID(ChannelParame[0], out PVUnit))
                    {
                        PVUnit = Unit.unknown;
                    }
                    Channel.PVUnit = PVUnit;
                    if (iAnalyzer.ICStringToDouble(ChannelParame[1], out value))
                    {
                        Channel.PV = value;
                    }
                    Unit SVUnit;
                    if (!GetUnitByID(ChannelParame[2], out SVUnit))
                    {
                        SVUnit = Unit.unknown;
                    }
                    Channel.SVUnit = SVUnit;
                    if (iAnalyzer.ICStringToDouble(ChannelParame[3], out value))
                    {
                        Channel.SV = value;
                    }
                    if (iAnalyzer.ICStringToDouble(ChannelParame[4], out value))
                    {
                        Channel.TV = value;
                    }
                    if (iAnalyzer.ICStringToDouble(ChannelParame[5], out value))
                    {
                        Channel.Extra1 = value;
                    }
                    if (iAnalyzer.ICStringToDouble(ChannelParame[6], out value))
                    {
                        Channel.Extra2 = value;
                    }
                    StringIndex++;
                }

                // After the two channels StringIndex is 2, so this reads the EXT segment.
                string[] ChannelParame1 = StringCollection[StringIndex].Split(',');
                // Field 0 is an enable flag, and field 1 is not read. Convert.ToBoolean accepts
                // "True" or "False" in any case and throws a FormatException on other text. When
                // the flag is false, EXT keeps the values it was constructed with.
                if (Convert.ToBoolean(ChannelParame1[0]))
                {
                    Unit PVUnit;
                    if (!GetUnitByID(ChannelParame1[2], out PVUnit))
                    {
                        PVUnit = Unit.unknown;
                    }

                    result.EXT.PVUnit = PVUnit;
                    if (iAnalyzer.ICStringToDouble(ChannelParame1[3], out value))
                    {
                        result.EXT.PV = value;
                    }
                    if (iAnalyzer.ICStringToDouble(ChannelParame1[4], out value))
                    {
                        result.EXT.SV = value;
                    }
                    // EXT's SV unit is fixed to Ohm rather than read from the segment.
                    result.EXT.SVUnit = ResistanceUnit.Ohm;
                    if (iAnalyzer.ICStringToDouble(ChannelParame1[5], out value))
                    {
                        result.EXT.TV = value;
                    }
                }

                // Segment 3 is addressed by a literal index. Field 0 is kept as the raw error code
                // string, and fields 1 to 9 fill the nine supply and temperature values in order.
                string[] ChannelParame2 = StringCollection[3].Split(',');
                result.ErrorCode = ChannelParame2[0];
                double doubleValue;
                if (iAnalyzer.ICStringToDouble(ChannelParame2[1], out doubleValue))
                {
                    result.Volt24Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[2], out doubleValue))
                {
                    result.ADTemperature = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[3], out doubleValue))
                {
                    result.CH124Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[4], out doubleValue))
                {
                    result.CH224Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[5], out doubleValue))
                {
                    result.Positive2P5Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[6], out doubleValue))
                {
                    result.Negative2P5Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[7], out doubleValue))
                {
                    result.Positive5Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[8], out doubleValue))
                {
                    result.Negative5Value = doubleValue;
                }
                if (iAnalyzer.ICStringToDouble(ChannelParame2[9], out doubleValue))
                {
                    result.Negative5P8Value = doubleValue;
                }
                
                // Reached whenever four segments exist, even if some numbers failed to parse.
                return true;
            }

            return false;
        }

        #endregion
    }
}
