/*
 * Wraps the raw fault bytes reported by the controller, where each bit of bytes 0 to 4 is one
 * fault or alarm flag read by its own property. IsExceptionExist ORs every byte together,
 * IsControlEnable masks the first four bytes against the faults that stop control, and
 * IsExceptionIncreased tests the live bits against a stored mask. The bytes arrive through the
 * constructor, and LiveData.StatusParse builds them from dash-separated hex, the same form
 * ToString writes. A default instance with no array behaves as five zero bytes because the
 * ExceptionBytes getter fills one in lazily.
 */
using System;

namespace Selbera.Comm.Devices.CF610
{
    /// <summary>
    /// 异常数据类型
    /// </summary>
    public struct ControlExceptionData
    {
        /// <summary>
        /// Holds whatever array the constructor was given, of any length. The flag properties need
        /// at least five bytes and the 32-bit checks need at least four.
        /// </summary>
        private byte[] _exceptionBytes;//存储异常信息

        //异常原始数据只读属性
        public byte[] ExceptionBytes
        {
            get
            {
                // Five bytes covers indices 0 to 4, which the flag properties read, so a default
                // instance reports no faults instead of throwing.
                if (_exceptionBytes == null)
                    _exceptionBytes = new byte[5];
                return _exceptionBytes;
            }
        }

        /// <summary>
        /// 获取一个布尔值，该信号值指示当前数据是否存在异常
        /// </summary>        
        public bool IsExceptionExist
        {
            get 
            {
                byte cov = 0;
                // ORs all bytes together, so any set bit in any byte makes the result true. For
                // 00-00-04-00-00, cov ends as 0x04 and the property returns true.
                foreach (var item in ExceptionBytes)
                {
                    cov = (byte)(cov | item);
                }
                if(cov==0)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// 获取一个布尔值，该值指示当前的控制功能是否能继续工作
        /// </summary>
        public bool IsControlEnable
        {
            get
            {
                // With BitConverter on a little-endian machine byte 0 is the lowest 8 bits. This
                // mask therefore covers bits 0x01 and 0x02 of byte 0, all of bytes 1 and 2, and
                // bits 0x02, 0x08 and 0x10 of byte 3, and byte 4 is never checked. For
                // 04-00-00-00, ctl is 0x04 and mask & ctl is 0, so control stays enabled.
                var mask = 0x1AFFFF03u;//非能控异常的掩码
                // Throws if the array holds fewer than four bytes.
                var ctl = BitConverter.ToUInt32(ExceptionBytes, 0);
                return ((mask & ctl) == 0);//根据与运算判断是否能继续控制
            }
        }

        /// <summary>
        /// 本类构造器
        /// </summary>
        /// <param name="bytes">异常的原始数据</param>
        public ControlExceptionData(byte[] bytes) //根据传入的数据构造异常数据类型
        {
            // The array reference is stored, so later changes the caller makes to it show up in
            // every flag.
            _exceptionBytes = bytes;
        }

        #region 各项异常属性
        /// <summary>
        /// Each flag property tests one bit of one byte. An array shorter than the index being read
        /// throws IndexOutOfRangeException.
        /// </summary>
        public bool IsCompressorRestartTimeError//压缩机重启时间错误
        {
            get
            {
                // Bit 0x01 of byte 0 is inside the IsControlEnable mask, so this fault alone makes
                // control unavailable.
                return ((ExceptionBytes[0] & 0x01) == 0x01);
            }
        }
        public bool IsCompressorDischargePressureError//压缩机排气压力高压保护(高压故障)
        {
            get
            {
                return ((ExceptionBytes[0] & 0x02) == 0x02);
            }
        }
        public bool IsCompressorInletPressureError//压缩机进气压力低压保护故障
        {
            get
            {
                // Bit 0x04 of byte 0 is outside the IsControlEnable mask, so this fault alone
                // leaves control enabled.
                return ((ExceptionBytes[0] & 0x04) == 0x04);
            }
        }
        public bool IsCompressorMotorError//压缩机电机保护故障(致冷)
        {
            get
            {
                return ((ExceptionBytes[0] & 0x08) == 0x08);
            }
        }
        public bool IsCondensingFanError//冷凝风机过载故障 例如热过载的情况属性
        {
            get
            {
                return ((ExceptionBytes[0] & 0x10) == 0x10);
            }
        }
        public bool IsACVoltageError//交流电压电源缺相故障
        {
            get
            {
                return ((ExceptionBytes[0] & 0x20) == 0x20);
            }
        }
        public bool IsCirculatingFanError//循环风机过载故障
        {
            get
            {
                return ((ExceptionBytes[0] & 0x40) == 0x40);
            }
        }
        public bool IsCirculatingPumpError//循环泵过载故障
        {
            get
            {
                return ((ExceptionBytes[0] & 0x80) == 0x80);
            }
        }
        public bool IsHumidityHeaterTemperatureError//汽化器高温故障
        {
            get
            {
                return ((ExceptionBytes[1] & 0x01) == 0x01);
            }
        }
        public bool IsHumidityHeaterLiquidLevellow//汽化器液位低故障
        {
            get
            {
                return ((ExceptionBytes[1] & 0x02) == 0x02);
            }
        }
        public bool IsCompressorAlarm//压缩机过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x04) == 0x04);
            }
        }
        public bool IsCondensingFanAlarm//冷凝风机过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x08) == 0x08);
            }
        }
        public bool IsCirculatingPumpAlarm//循环泵过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x10) == 0x10);
            }
        }
        public bool isCirculatingFanAlarm//循环风机热过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x20) == 0x20);
            }
        }
        public bool IsTemperatureHeaterAlarm//加热器过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x40) == 0x40);
            }
        }
        public bool IsHumidityHeaterAlarm//增湿器过载报警
        {
            get
            {
                return ((ExceptionBytes[1] & 0x80) == 0x80);
            }
        }
        public bool IsFeedWaterPumpAlarm//补水泵过载报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x01) == 0x01);
            }
        }
        public bool IsRefrigerantPumpAlarm//冷媒泵过载报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x02) == 0x02);
            }
        }
        public bool IsRefrigerationSolenoidValveAlarm//制冷电磁阀断电报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x04) == 0x04);
            }
        }
        public bool IsLightAlarm//照明回路断电报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x08) == 0x08);
            }
        }
        public bool IsDehumidificationSolenoidValveAlarm//除湿电磁阀断电报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x10) == 0x10);
            }
        }
        public bool IsDryGasSolenoidValveAlarm//干气电磁阀阀断电报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x20) == 0x20);
            }
        }
        public bool IsCirculatingLiquidTemperatureAlarm//循环液温度超限报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x40) == 0x40);
            }
        }
        public bool IsCompressorResetAlarm//压缩机重启保护报警
        {
            get
            {
                return ((ExceptionBytes[2] & 0x80) == 0x80);
            }
        }
        public bool IsFrequencyConverterAlarm//变频器的报警为
        {
            get
            {
                // Bit 0x01 of byte 3 is outside the IsControlEnable mask. In byte 3 only 0x02,
                // 0x08 and 0x10 disable control.
                return ((ExceptionBytes[3] & 0x01) == 0x01);
            }
        }
        public bool IsFrequencyConverterCommunicationAlarm//和变频器通讯的报警位
        {
            get
            {
                return ((ExceptionBytes[3] & 0x02) == 0x02);
            }
        }
        public bool IsFlowSwitchAlarm//流量开关报警位
        {
            get
            {
                return ((ExceptionBytes[3] & 0x04) == 0x04);
            }
        }
        public bool IsWaterBoxLowLevel//水箱下位开关报警
        {
            get
            {
                return ((ExceptionBytes[3] & 0x08) == 0x08);
            }
        }
        public bool IsWaterBoxHighLevel//水箱上位开关报警
        {
            get
            {
                return ((ExceptionBytes[3] & 0x10) == 0x10);
            }
        }
        public bool IsHumidityHeaterLiquidLevelHigh//汽化器上位开关报警
        {
            get
            {
                return ((ExceptionBytes[3] & 0x20) == 0x20);
            }
        }
        public bool IsExpansionTankHighLevel//膨胀箱高位开关报警
        {
            get
            {
                return ((ExceptionBytes[3] & 0x40) == 0x40);
            }
        }
        public bool IsExpansionTankLowLevel//膨胀箱低位开关报警
        {
            get
            {
                return ((ExceptionBytes[3] & 0x80) == 0x80);
            }
        }
        /// <summary>
        /// Byte 4 flags are reported here but do not affect IsControlEnable or
        /// IsExceptionIncreased, which read only the first four bytes.
        /// </summary>
        public bool IsMediumRehydrationTankLowLevel//补液罐下位开关报警
        {
            get
            {
                return ((ExceptionBytes[4] & 0x01) == 0x01);
            }
        }
        public bool IsCompressorDischargePressureOvertop//压缩机排气压力高压保护
        {
            get
            {
                return ((ExceptionBytes[4] & 0x02) == 0x02);
            }
        }
        public bool IsCompressorInletPressureUnderBottom//压缩机吸气压力高压保护
        {
            get
            {
                return ((ExceptionBytes[4] & 0x04) == 0x04);
            }
        }
        #endregion

        /// <summary>
        /// Gives upper-case hex pairs joined by dashes, such as 01-00-00-00-00, which StatusParse
        /// splits on '-' and reads back as hex.
        /// </summary>
        public override string ToString()
        {
            return BitConverter.ToString(ExceptionBytes);
        }
        //哈希算法
        public override int GetHashCode()
        {
            // Hashes the array reference, not its contents, and base.Equals also compares the
            // reference field. Only the == and != operators compare the bytes one by one.
            return ExceptionBytes.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            return base.Equals(obj);
        }

        public static bool operator ==(ControlExceptionData ex1, ControlExceptionData ex2)
        {
            if ((object.Equals(ex1,null)) || (object.Equals(ex2,null)))
                return object.Equals(ex1,ex2);
            // Instances whose arrays differ in length are unequal, and arrays of equal length are
            // compared byte by byte. Two default instances therefore compare equal, as five zero
            // bytes each.
            if ((ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length))
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                        return false;
                }
            }
            else
                return false;
            return true;
        }

        public static bool operator !=(ControlExceptionData ex1, ControlExceptionData ex2)
        {
            if ((object.Equals(ex1, null)) || (object.Equals(ex2, null)))
                return !object.Equals(ex1, ex2);
            // Mirrors ==, returning true at the first differing byte or at a length mismatch.
            if ((ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length))
            {
                for (int i = 0; i < ex1.ExceptionBytes.Length; i++)
                {
                    if (ex1.ExceptionBytes[i] != ex2.ExceptionBytes[i])
                        return true;
                }
            }
            else
                return true;
            return false;
        }


        /// <summary>
        /// 指示异常是否增加, 并和库中的异常掩码相比较.
        /// </summary>
        /// <param name="ctrlExceptionData">库中已经存的异常掩码</param>
        /// <returns></returns>
        public bool IsExceptionIncreased(ControlExceptionData ctrlExceptionData)
        {
            // Only the first four bytes enter the comparison. A default argument gives mask 0, so
            // any live bit counts as an increase.
            var live = BitConverter.ToUInt32(ExceptionBytes, 0); //获取当前的异常
            var mask = BitConverter.ToUInt32(ctrlExceptionData.ExceptionBytes, 0);//获取包含的异常掩码

            // (live ^ mask) & live equals live & ~mask, so this is true when a bit set in the
            // live data is clear in the stored mask. Example: mask 0x02, live 0x06 gives 0x04,
            // which is nonzero, so the result is true.
            return ((live ^ mask) & live) != 0; //判断两项异常的结果
        }

    }
}
