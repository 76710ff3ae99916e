/*
 * Decodes a device's exception status bytes into per-module states. The caller passes the raw
 * bytes together with one online flag per pressure module. Each property reads a single bit: byte
 * 0 feeds the module, valve and auto-tune states, and byte 2 feeds the supply and vacuum source
 * states. A module's overpressure is reported only when its online flag is set. The == and !=
 * operators compare two instances byte by byte.
 */
using System;
using Selbera.Comm.Devices.MPC2.PB;

namespace Selbera.Comm.Devices.MPC2
{
    public class GasBoardLiveDataException
    {
        #region properties

        /// <summary>
        /// The constructor stores the caller's array reference, not a copy, so later writes to that
        /// array change every decoded property.
        /// </summary>
        public byte[] _exceptionBytes;

        /// <summary>
        /// A null array reads as six zero bytes, so every state comes out Normal or Enough. A
        /// supplied array must hold at least three bytes, because byte 2 is indexed directly.
        /// </summary>
        private byte[] ExceptionBytes
        {
            get
            {
                if (_exceptionBytes == null)
                    _exceptionBytes = new byte[6];
                return _exceptionBytes;
            }
        }

        /// <summary>
        /// These online flags gate the six module states: an offline module reports Normal even
        /// when its bit is set.
        /// </summary>
        private bool IPMHOnline { get; set; }

        private bool IPMLOnline { get; set; }


        private bool ExtPMOnline { get; set; }


        private bool SupplyOnline { get; set; }


        public bool VacuumOnline { get; set; }


        public bool BPMOuterOnline { get; set; }

        /// <summary>
        /// 是否存在异常
        /// </summary>
        public bool IsExceptionExist
        {
            get
            {
                // ORs every byte together, so any set bit anywhere makes this true. For example,
                // {0,0,4,0,0,0} gives 4, which is true. The online flags are not consulted here.
                byte value = 0;
                foreach (byte b in ExceptionBytes)
                {
                    value |= b;
                }
                return value != 0;
            }
        }

        #endregion

        #region construction

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="bytes"></param>
        public GasBoardLiveDataException(byte[] bytes,
            bool ipmHOnline,
            bool ipmLOnline,
            bool extpmOnline,
            bool supplyOnline,
            bool vacuumOnline,
            bool bpmOuterOnline)
        {
            // A null here is not replaced until the first read through ExceptionBytes.
            _exceptionBytes = bytes;
            IPMHOnline = ipmHOnline;
            IPMLOnline = ipmLOnline;
            ExtPMOnline = extpmOnline;
            SupplyOnline = supplyOnline;
            VacuumOnline = vacuumOnline;
            BPMOuterOnline = bpmOuterOnline;
        }

        /// <summary>
        /// 气源压力是否足够
        /// </summary>
        public bool IsPinPressureEnough
        {
            get
            {
                // Returns true whatever the exception bytes hold.
                return true;
            }
        }

        /// <summary>
        /// 异常字节的十六进制文本
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives hyphen-separated hex pairs, for example "00-00-04-00-00-00".
            return BitConverter.ToString(ExceptionBytes);
        }

        /// <summary>
        /// 计算Hashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return ExceptionBytes.GetHashCode();
        }

        /// <summary>
        /// 重写相等方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// 按异常字节比较
        /// </summary>
        /// <param name="ex1"></param>
        /// <param name="ex2"></param>
        /// <returns></returns>
        public static bool operator ==(GasBoardLiveDataException ex1, GasBoardLiveDataException ex2)
        {
            // object.Equals is used so the null test does not call this operator again. Two nulls
            // compare equal, and one null compares unequal.
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
                return object.Equals(ex1, ex2);
            // Arrays of different length are never equal. Same-length arrays are equal only when
            // every byte matches, so {1,0} == {1,0} but {1,0} != {1,0,0}.
            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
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

        public static bool operator !=(GasBoardLiveDataException ex1, GasBoardLiveDataException ex2)
        {
            // Mirrors ==: returns true in every case where == returns false.
            if (object.Equals(ex1, null) || object.Equals(ex2, null))
                return !object.Equals(ex1, ex2);
            if (ex1.ExceptionBytes.Length == ex2.ExceptionBytes.Length)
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
        /// 内压泵高压压力模块状态
        /// </summary>
        public CommonAbnormalState PMHState
        {
            get
            {
                // Bit 0x01 of byte 0. For example, byte 0 = 0x05 with IPMHOnline true gives
                // Overpressure here, and SupplyPMState is also Overpressure when SupplyOnline is
                // true.
                int value = ExceptionBytes[0] & 0x01;
                if (value == 0 || IPMHOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 1)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 内压泵低压压力模块状态
        /// </summary>
        public CommonAbnormalState PMLState
        {
            get
            {
                // Bit 0x02, gated by IPMLOnline. The masked value equals the bit itself, hence the
                // test against 2.
                int value = ExceptionBytes[0] & 0x02;
                if (value == 0 || IPMLOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 2)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 补气压力模块状态
        /// </summary>
        public CommonAbnormalState SupplyPMState
        {
            get
            {
                // Bit 0x04, gated by SupplyOnline.
                int value = ExceptionBytes[0] & 0x04;
                if (value == 0 || SupplyOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 4)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 抽气压力模块状态
        /// </summary>
        public CommonAbnormalState VacuumPMState
        {
            get
            {
                // Bit 0x08, gated by VacuumOnline.
                int value = ExceptionBytes[0] & 0x08;
                if (value == 0 || VacuumOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 8)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        public CommonAbnormalState EXPAState
        {
            get
            {
                // Bit 0x10 (16), gated by ExtPMOnline.
                int value = ExceptionBytes[0] & 0x10;
                if (value == 0 || ExtPMOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 16)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 阀块外部大气压传感器的工作状态
        /// </summary>
        public CommonAbnormalState BPMOuterState
        {
            get
            {
                // Bit 0x20 (32), gated by BPMOuterOnline.
                int value = ExceptionBytes[0] & 0x20;
                if (value == 0 || BPMOuterOnline == false)
                    return CommonAbnormalState.Normal;
                if (value == 32)
                    return CommonAbnormalState.Overpressure;

                return CommonAbnormalState.Abnormal;
            }
        }

        /// <summary>
        /// 电控比例阀工作状态
        /// </summary>
        public bool CPSWrong
        {
            get
            {
                // Bit 0x40 of byte 0, with no online flag involved.
                return (ExceptionBytes[0] & 0x40) == 0x40;
            }
        }

        /// <summary>
        /// 是否需要执行自整定
        /// </summary>
        public bool NeedAutoTune
        {
            get
            {
                // Bit 0x80, the top bit of byte 0.
                return (ExceptionBytes[0] & 0x80) == 0x80;
            }
        }

        /// <summary>
        /// 补气压力状态
        /// </summary>
        public PressureSourceState SupplySourceState
        {
            get
            {
                // 0x01 is tested first, so a byte 2 with both 0x01 and 0x02 set reports
                // Insufficient rather than Overpressure.
                if ((ExceptionBytes[2] & 0x01) == 0x01)
                {
                    return PressureSourceState.Insufficient;
                }
                else if ((ExceptionBytes[2] & 0x02) == 0x02)
                {
                    return PressureSourceState.Overpressure;
                }
                else
                {
                    return PressureSourceState.Enough;
                }
            }
        }


        /// <summary>
        /// 抽气压力状态
        /// </summary>
        public PressureSourceState VacuumSourceState
        {
            get
            {
                // Uses bits 0x04 and 0x08 of byte 2. Insufficient wins when both are set, for
                // example byte 2 = 0x0C.
                if ((ExceptionBytes[2] & 0x04) == 0x04)
                {
                    return PressureSourceState.Insufficient;
                }
                else if ((ExceptionBytes[2] & 0x08) == 0x08)
                {
                    return PressureSourceState.Overpressure;
                }
                else
                {
                    return PressureSourceState.Enough;
                }
            }
        }

        #endregion
    }
}
