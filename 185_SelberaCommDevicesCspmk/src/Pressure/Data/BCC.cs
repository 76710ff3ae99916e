/*
 * XORs every byte of any byte sequence into one check byte, so an empty sequence gives 0 and 0x12,
 * 0x34 gives 0x26; being static, it needs no instance.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.Cspmk.Pressure.Data
{
    /// <summary>  
    /// BCC校验算法  
    /// 将要计算的所有数据作异或运算  
    /// </summary>  
    public class BCC
    {
        #region 方法
        /// <summary>  
        /// 异或校验  
        /// </summary>  
        /// <param name="data">要校验的数据</param>  
        public static byte Xor(IEnumerable<byte> data)
        {
            byte result = 0x00;
            foreach (var item in data)
            {
                result ^= item;
            }
            return result;
        }
        #endregion
    } 
}
