/*
 * Describes the measurement channels of the pressure module. Each of four static instances holds
 * the function bytes for switching to and reading a channel, the framed commands derived from
 * them, the reply's function bytes and a unit. Setting a function array through its private setter
 * also frames it with CommandUtil.AddHeadBccTail, so the ready-to-send command always follows the
 * function bytes. GetMeasureValue strips head, address, check byte and tail from a raw reply,
 * removes the instance's reply function bytes, and decodes up to two five-byte groups into
 * value-unit pairs, adding a switch state from the second group's type byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Cspmk;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.Cspmk.Pressure.Data
{
    public class MeasureType
    {
        public static MeasureType kPa;        
        public static MeasureType mA;        
        public static MeasureType V;        
        public static MeasureType SW;
        /// <summary>
        /// Runs once before the type is first used; the local t is reassigned to a fresh object
        /// before each instance is built, so the four fields never share an object.
        /// </summary>
        static MeasureType()
        {
            MeasureType t = new MeasureType();
            t.SwitchMeasureTypeFunction = new byte[] { 0x00, 0x03, 0x32, 0x03, 0x01 };
            t.ReadMeasureValueFunction = new byte[] { 0x00, 0x03, 0x32, 0x0B, 0x01 };
            t.ReadMeasureValueReturnFunction = new byte[] { 0x08, 0x32, 0x0B, 0x01 };
            t.Unit = PressureUnit.kPa;
            kPa = t;
            t = new MeasureType();
            t.SwitchMeasureTypeFunction = new byte[] { 0x00, 0x03, 0x32, 0x02, 0x01 };
            t.ReadMeasureValueFunction = new byte[] { 0x00, 0x03, 0x32, 0x07, 0x01 };
            t.ReadMeasureValueReturnFunction = new byte[] { 0x0D, 0x32, 0x07, 0x01 };
            t.Unit = CurrentUnit.mA;
            mA = t;
            t = new MeasureType();
            t.SwitchMeasureTypeFunction = new byte[] { 0x00, 0x03, 0x32, 0x0C, 0x01 };
            // Voltage reads with the same function and reply bytes as current; only the switch
            // function differs.
            t.ReadMeasureValueFunction = new byte[] { 0x00, 0x03, 0x32, 0x07, 0x01 };
            t.ReadMeasureValueReturnFunction = new byte[] { 0x0D, 0x32, 0x07, 0x01 };
            t.Unit = VoltageUnit.V;
            V = t;
            t = new MeasureType();
            t.SwitchMeasureTypeFunction = new byte[] { 0x00, 0x03, 0x32, 0x04, 0x01 };
            t.ReadMeasureValueFunction = new byte[] { 0x00, 0x03, 0x32, 0x08, 0x01 };
            t.ReadMeasureValueReturnFunction = new byte[] { 0x0D, 0x32, 0x08, 0x01 };
            // The switch channel carries no physical unit.
            t.Unit = Unit.unknown;
            SW = t;
        }

        private byte[] _SwitchMeasureTypeFunction;
        public byte[] SwitchMeasureTypeFunction
        {
            get
            {
                return _SwitchMeasureTypeFunction;
            }
            private set
            {
                _SwitchMeasureTypeFunction = value;
                // Framing here keeps SwitchMeasureTypeCommand in step with its function bytes;
                // this command has no address byte.
                SwitchMeasureTypeCommand = CommandUtil.AddHeadBccTail(value);
            }
        }
        public byte[] SwitchMeasureTypeCommand { get; private set; }
        
        private byte[] _ReadMeasureValueFunction;
        public byte[] ReadMeasureValueFunction
        {
            get
            {
                return _ReadMeasureValueFunction;
            }
            private set
            {
                _ReadMeasureValueFunction = value;
                // Same framing for the read command, which is rebuilt whenever the function bytes
                // are set.
                ReadMeasureValueCommand = CommandUtil.AddHeadBccTail(value);
            }
        }
        public byte[] ReadMeasureValueCommand { get; private set; }
        
        /// <summary>
        /// Unlike the other arrays, this one has a public setter and no framed command; it only
        /// serves to find and strip the echoed function in a reply.
        /// </summary>
        public byte[] ReadMeasureValueReturnFunction { get; set; }
        
        public Unit Unit { get; private set; }

        /// <summary>
        /// 将传递过来的响应（被除掉命令帧头帧尾的同时，相应地也除去了校验码和地址码字节的）内容转换为相应的 值-单位列表。
        /// </summary>
        /// <param name="resultBytes"></param>
        /// <returns></returns>
        /// <remarks>
        /// 由此可见，该方法其实是要求 resultBytes 这个参数是相对固定长度的。
        /// 该方法只处理响应中的前两路测量值，第二路的类型字节同时表示开关状态。
        /// </remarks>
        public List<ValueAndUnit> GetMeasureValue(IEnumerable<byte> resultBytes)
        {
            List<ValueAndUnit> result = new List<ValueAndUnit>();

            // 从串口返回的字节需要首先去掉前帧头以及后帧尾，然后转成适合于此种方法处理的长度的字节数组
            List<byte> effctiveResultBytes = CommandUtil.RemoveHeadAddressBccTail(resultBytes);
            
            // Strips the first occurrence of the reply function bytes, so what remains should
            // start with the first value group.
            effctiveResultBytes = CommandUtil.RemoveFunctionBytes(effctiveResultBytes, this.ReadMeasureValueReturnFunction);

            const int valueLength = 4;
            const int unitLength = 1;
            // Each group is a 4-byte big-endian float followed by 1 type byte, 5 bytes in all.
            const int singleLength = valueLength + unitLength;

            // With fewer than 5 bytes left, the list is returned empty.
            if (effctiveResultBytes.Count() >= singleLength)
            {
                // 对于只有一路压力模块的情况可以按照下面的规则进行处理

                // 取出值得部分
                var valueResource = effctiveResultBytes.Take(singleLength);

                // 取出值
                Single value = CommandUtil.CommandBytesToSingle(valueResource);

                // 取出值的单位
                byte unitResource = valueResource.Last();

                // 根据指定规则转换为 MeasureType 的实例
                MeasureType measureType = ValueTypeByteToMeasureType(unitResource);
                
                // 转为返回值里面的那种单位并返回
                var temp = new ValueAndUnit(value, measureType.Unit.Display);
                // Example: remaining bytes 41 20 00 00 08 decode to 10.0 with the Display text of
                // the mA unit.
                result.Add(temp);
            }

            // 第二路测量值，其类型字节同时给出开关状态
            if (effctiveResultBytes.Count() >= singleLength * 2)
            {
                // 取出第二路值得部分
                var secondResource = effctiveResultBytes.Skip(singleLength).Take(singleLength);

                // 取出值
                Single secondValue = CommandUtil.CommandBytesToSingle(secondResource);

                // 取出值的单位
                byte secondType = secondResource.Last();

                // 根据指定规则转换为 MeasureType 的实例
                MeasureType secondMeasureType = ValueTypeByteToMeasureType(secondType);

                var secondTemp = new ValueAndUnit(secondValue, secondMeasureType.Unit.Display);
                result.Add(secondTemp);

                // 开关状态：合上为 1，打开为 0
                string switchUnit = "SW";
                // Type bytes 0x03 and 0x04 give kPa for the value and also add a switch entry, 1
                // or 0. Any other type adds none, so from ten bytes on the list holds 2 or 3
                // items.
                if (secondType == 0x03)
                {
                    var switchOn = new ValueAndUnit(1d, switchUnit);
                    result.Add(switchOn);
                }
                else if (secondType == 0x04)
                {
                    var switchOff = new ValueAndUnit(0d, switchUnit);
                    result.Add(switchOff);
                }
            }

            return result;
        }
        /// <summary>
        /// The 0x07, 0x08 and 0x09 cases use the bytes that CommandByte_Unit pairs with kPa, mA and
        /// V. Every unlisted byte falls back to kPa, and SW is never returned here.
        /// </summary>
        private MeasureType ValueTypeByteToMeasureType(byte valueType)
        {
            MeasureType result = MeasureType.kPa;

            switch (valueType)
            {
                case 0x07:
                    result = MeasureType.kPa;
                    break;
                case 0x08:
                    result = MeasureType.mA;
                    break;
                case 0x09:
                    result = MeasureType.V;
                    break;
                case 0x03:
                    result = MeasureType.kPa;
                    break;
                case 0x04:
                    result = MeasureType.kPa;
                    break;
            }

            return result;
        }
    }
}
