using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.Fluke5500
{   
    /// <summary>
    /// 单位
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// 摄氏度
        /// </summary>
        CEL,
        /// <summary>
        /// 华氏度
        /// </summary>
        FAR,
    }
    /// <summary>
    /// 冷端补偿类型
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// 内部
        /// </summary>
        INT = 0,
        /// <summary>
        /// 外部
        /// </summary>
        EXT = 1,
        /// <summary>Same as <see cref="EXT"/>.</summary>
        FIX = EXT,
        /// <summary>Same as <see cref="EXT"/>.</summary>
        UNCOMP = EXT,
    }
    /// <summary>
    /// 传感器类型
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// S型热电偶
        /// </summary>
        S = 20000001,
        /// <summary>
        /// R型热电偶
        /// </summary>
        R = 20000002,
        /// <summary>
        /// B型热电偶
        /// </summary>
        B = 20000003,
        /// <summary>
        /// K型热电偶
        /// </summary>
        K = 20010001,
        /// <summary>
        /// N型热电偶
        /// </summary>
        N = 20010002,
        /// <summary>
        /// E型热电偶
        /// </summary>
        E = 20010003,
        /// <summary>
        /// J型热电偶
        /// </summary>
        J = 20010004,
        /// <summary>
        /// T型热电偶
        /// </summary>
        T = 20010005,
        /// <summary>
        /// C型热电偶
        /// </summary>
        C=20011002,
        /// <summary>
        /// PT385 100欧姆，也就是Pt100
        /// </summary>
        PT385 = 20020000,
        /// <summary>
        /// PT3916 
        /// </summary>
        PT3916 = 20020030,
        /// <summary>
        /// PT3926
        /// </summary>
        PT3926 = 20020040,
        /// <summary>
        /// PT385_200 200欧姆，也就是Pt200
        /// </summary>
        PT385_200=20021030,
        /// <summary>
        /// PT385_500 500欧姆，也就是Pt500
        /// </summary>
        PT385_500=20021060,
        /// <summary>
        /// PT385_1000 1000欧姆，也就是Pt1000
        /// </summary>
        PT385_1000=20021070,
        /// <summary>
        /// CU10类型
        /// </summary>
        CU10=20022030,
        /// <summary>
        /// NI120
        /// </summary>
        NI120=20023030,
    }
    /// <summary>
    /// 输出与捕获线制
    /// </summary>
    public enum WiresType
    {
        /// <summary>
        /// 无
        /// </summary>
        NONE = 0,
        /// <summary>
        /// 二线制
        /// </summary>
        WIRE2 = 1,
        /// <summary>
        /// 四线制
        /// </summary>
        WIRE4 = 2,
        /// <summary>Same as <see cref="WIRE2"/>.</summary>
        TWO = WIRE2,
        /// <summary>Same as <see cref="WIRE4"/>.</summary>
        FOUR = WIRE4,
    }
}
