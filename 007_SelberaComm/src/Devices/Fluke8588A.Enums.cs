namespace Selbera.Comm.Devices
{
    /// <summary>
    /// FLUKE8588A的测试功能类型
    /// </summary>
    public enum FunctionType_Fluke8588A
    {
        /// <summary>
        /// DC电流测量
        /// </summary>
        DCI,

        /// <summary>
        /// AC电流测量
        /// </summary>
        ACI,

        /// <summary>
        /// 电容测量
        /// </summary>
        Capacitance,

        /// <summary>
        /// 数字化电流
        /// </summary>
        DigitizeCurrent,

        /// <summary>
        /// 数字化电压
        /// </summary>
        DigitizeVoltage,

        /// <summary>
        /// 频率测量
        /// </summary>
        Frequency,

        /// <summary>
        /// 四线制电阻（带偏差补偿）
        /// </summary>
        Fresistance,

        /// <summary>
        /// 周期测量
        /// </summary>
        Period,

        /// <summary>
        /// 电源测量
        /// </summary>
        Power,

        /// <summary>
        /// 电阻测量
        /// </summary>
        Resistance,

        /// <summary>
        /// 四线制RTD
        /// </summary>
        FPRT,

        /// <summary>
        /// 二线或三线制RTD
        /// </summary>
        PRT,

        /// <summary>
        /// 热电偶温度计
        /// </summary>
        Thermocouple,

        /// <summary>
        /// 热敏电阻式温度计
        /// </summary>
        TRTD,

        /// <summary>
        /// 直流电压测量
        /// </summary>
        DCV,

        /// <summary>
        /// 交流电压测量
        /// </summary>
        ACV,

        /// <summary>
        /// 扩展版直流电流测量
        /// </summary>
        XDCI,

        /// <summary>
        /// 扩展版交流电流测量
        /// </summary>
        XACI
    }

    /// <summary>
    /// FLUKE8588A的直流电流(DCI)量程
    /// </summary>
    public enum CurrentRange_Fluke8588A
    {
        /// <summary>
        /// 自动选择
        /// </summary>
        _Auto,

        /// <summary>
        /// 10uA，10uA扩展，等等
        /// </summary>
        _10μA,

        /// <summary>
        /// 100uA，100uA扩展
        /// </summary>
        _100μA,

        /// <summary>
        /// 1mA，1mA扩展
        /// </summary>
        _1mA,

        /// <summary>
        /// 10mA，10mA扩展
        /// </summary>
        _10mA,

        /// <summary>
        /// 100mA，100mA扩展
        /// </summary>
        _100mA,

        /// <summary>
        /// 1A，1A扩展
        /// </summary>
        _1A,

        /// <summary>
        /// 10A
        /// </summary>
        _10A,

        /// <summary>
        /// 30A，仅直流
        /// </summary>
        _30A,
        /// <summary>Same as <see cref="_Auto"/>.</summary>
        AutoRange = _Auto,
        /// <summary>Same as <see cref="_100μA"/>.</summary>
        I100uA = _100μA,
        /// <summary>Same as <see cref="_1mA"/>.</summary>
        I1mA = _1mA,
        /// <summary>Same as <see cref="_10mA"/>.</summary>
        I10mA = _10mA,
        /// <summary>Same as <see cref="_100mA"/>.</summary>
        I100mA = _100mA,
        /// <summary>Same as <see cref="_1A"/>.</summary>
        I1A = _1A,
        /// <summary>Same as <see cref="_10A"/>.</summary>
        I3A = _10A,
        /// <summary>Same as <see cref="_30A"/>.</summary>
        I20A = _30A,
    }

    /// <summary>
    /// FLUKE8588A的直流电流(DCI)量程精度,小技巧：可以强制转换成int来获得数值
    /// </summary>
    public enum CurrentReslution_Fluke8588A
    {
        /// <summary>
        /// 三又二分之一位(3.5)
        /// </summary>
        _4 = 4,

        /// <summary>
        /// 四又二分之一位(4.5)
        /// </summary>
        _5,

        /// <summary>
        /// 五又二分之一位(5.5)
        /// </summary>
        _6,

        /// <summary>
        /// 六又二分之一位(6.5)
        /// </summary>
        _7
    }
    /// <summary>
    /// FLUKE8588A的直流电压(DCV)量程
    /// </summary>
    public enum VoltageRange_Fluke8588A
    {
        /// <summary>
        /// 自动选择
        /// </summary>
        _Auto,

        /// <summary>
        /// 100mV
        /// </summary>
        _100mV,

        /// <summary>
        /// 1V
        /// </summary>
        _1V,

        /// <summary>
        /// 10V
        /// </summary>
        _10V,

        /// <summary>
        /// 100V
        /// </summary>
        _100V,

        /// <summary>
        /// 1KV
        /// </summary>
        _1KV,
        /// <summary>Same as <see cref="_Auto"/>.</summary>
        AutoRange = _Auto,
        /// <summary>Same as <see cref="_100mV"/>.</summary>
        R100mV = _100mV,
        /// <summary>Same as <see cref="_1V"/>.</summary>
        R1V = _1V,
        /// <summary>Same as <see cref="_10V"/>.</summary>
        R10V = _10V,
        /// <summary>Same as <see cref="_100V"/>.</summary>
        R100V = _100V,
        /// <summary>Same as <see cref="_1KV"/>.</summary>
        R1000V = _1KV,
    }
    /// <summary>
    /// FLUKE8588A的直流电压(DCV)量程精度,小技巧：可以强制转换成int来获得数值
    /// </summary>
    public enum VoltageReslution_Fluke8588A
    {
        /// <summary>
        /// 三又二分之一位(3.5)
        /// </summary>
        _4 = 4,   

        /// <summary>
        /// 四又二分之一位(4.5)
        /// </summary>
        _5,

        /// <summary>
        /// 五又二分之一位(5.5)
        /// </summary>
        _6,

        /// <summary>
        /// 六又二分之一位(6.5)
        /// </summary>
        _7,

        /// <summary>
        /// 七又二分之一位
        /// </summary>
        _8
    }
    /// <summary>
    /// FLUKE8588A的电阻(OHM)量程
    /// </summary>
    public enum ResistanceRange_Fluke8588A
    {
        /// <summary>
        /// 自动选择
        /// </summary>
        _Auto,

        /// <summary>
        /// 1ohm
        /// </summary>
        _1ohm,

        /// <summary>
        /// 10ohm
        /// </summary>
        _10ohm,

        /// <summary>
        /// 100ohm
        /// </summary>
        _100ohm,

        /// <summary>
        /// 1Kohm
        /// </summary>
        _1Kohm,

        /// <summary>
        /// 10Kohm
        /// </summary>
        _10Kohm,

        /// <summary>
        /// 100Kohm
        /// </summary>
        _100Kohm,

        /// <summary>
        /// 1Mohm
        /// </summary>
        _1Mohm,

        /// <summary>
        /// 10Mohm
        /// </summary>
        _10Mohm,

        /// <summary>
        /// 100Mohm
        /// </summary>
        _100Mohm,

        /// <summary>
        /// 1Gohm
        /// </summary>
        _1Gohm,
        /// <summary>Same as <see cref="_Auto"/>.</summary>
        AutoRange = _Auto,
        /// <summary>Same as <see cref="_100ohm"/>.</summary>
        R100ohm = _100ohm,
        /// <summary>Same as <see cref="_1Kohm"/>.</summary>
        R1Kohm = _1Kohm,
        /// <summary>Same as <see cref="_10Kohm"/>.</summary>
        R10Kohm = _10Kohm,
        /// <summary>Same as <see cref="_100Kohm"/>.</summary>
        R100Kohm = _100Kohm,
        /// <summary>Same as <see cref="_1Mohm"/>.</summary>
        R1Mohm = _1Mohm,
        /// <summary>Same as <see cref="_10Mohm"/>.</summary>
        R10Mohm = _10Mohm,
        /// <summary>Same as <see cref="_100Mohm"/>.</summary>
        R100Mohm = _100Mohm,
    }
    /// <summary>
    /// FLUKE8588A的电阻(OHM)量程精度
    /// </summary>
    public enum ResistanceReslution_Fluke8588A
    {
        /// <summary>
        /// 三又二分之一位(3.5)
        /// </summary>
        _4 = 4,

        /// <summary>
        /// 四又二分之一位(4.5)
        /// </summary>
        _5,

        /// <summary>
        /// 五又二分之一位(5.5)
        /// </summary>
        _6,

        /// <summary>
        /// 六又二分之一位(6.5)
        /// </summary>
        _7,

        /// <summary>
        /// 七又二分之一位
        /// </summary>
        _8
    }
    /// <summary>
    /// FLUKE8588A的四线值模式
    /// </summary>
    public enum ResistanceWireMode
    {
        /// <summary>
        /// 四线值模式
        /// </summary>
        NORMal,

        /// <summary>
        /// true模式
        /// </summary>
        TRUE,

        /// <summary>
        /// HIVoltage模式，(1-9级量程可用），量程为1V
        /// </summary>
        HIV
    }
}
