using System;

namespace Selbera.Comm.Data.PGC
{
    /// <summary>
    /// 测量项
    /// </summary>
    [Serializable()]
    public enum MeasureItem
    {
        /// <summary>
        /// {""}
        /// </summary>
        UnKnown = 0x0000,

        /// <summary>
        /// {"MV"}
        /// </summary>
        V = 0x0001,

        /// <summary>
        /// {"MA"}
        /// </summary>
        I = 0x0002,

        /// <summary>
        /// {"℃"}
        /// </summary>
        T = 0x0003,

        /// <summary>
        /// {"SPEED"}
        /// </summary>
        S = 0x0004,

        /// <summary>
        /// {"HZ"}
        /// </summary>
        H = 0x0005,
    }

    /// <summary>
    /// 开关量
    /// </summary>
    [Serializable()]
    public enum SwitchWorkType
    {
        /// <summary>
        /// {"无"}
        /// </summary>
        Null = 0x00,

        /// <summary>
        /// {"OFF-ON"}
        /// </summary>
        OffToOn = 0x01,

        /// <summary>
        /// {"ON-OFF"}
        /// </summary>
        OnToOff = 0x02,

        /// <summary>
        /// {"OFF-ON-OFF"}
        /// </summary>
        OffOnOff = 0x03,

        /// <summary>
        /// {"ON-OFF-ON"}
        /// </summary>
        OnOffOn = 0x04,
    }

    /// <summary>
    /// 键值
    /// </summary>
    [Serializable()]
    public enum KeyValues
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,

        /// <summary>
        /// 无按键
        /// </summary>
        NULL = 0xFF,

        /// <summary>
        /// 压力单位
        /// </summary>
        P_Units = 0x01,

        /// <summary>
        /// 输出功能
        /// </summary>
        E_Fun = 0x02,

        /// <summary>
        /// 压力量程归零
        /// </summary>
        P_Zero = 0x03,

        /// <summary>
        /// 电量量程归零
        /// </summary>
        E_Zero = 0x04,

        /// <summary>
        /// 菜单
        /// </summary>
        Menu = 0x05,

        /// <summary>
        /// 背光灯
        /// </summary>
        BackLight = 0x06,

        /// <summary>
        /// 上翻
        /// </summary>
        Upload = 0x07,

        /// <summary>
        /// 保存
        /// </summary>
        Save = 0x08,

        /// <summary>
        /// 24vpower
        /// </summary>
        _24V = 0x09,

        /// <summary>
        /// 确认
        /// </summary>
        Enter = 0x0A,

    }


    /// <summary>
    /// HART通讯功能字
    /// </summary>
    [Serializable()]
    public enum HartFunctionItem
    {
        /// <summary>
        /// {"PV_MP"}
        /// </summary>
        PV_MP = 0x04,

        /// <summary>
        /// {"AO_MP"}
        /// </summary>
        AO_MP = 0x05,

        /// <summary>
        /// {"AO_MI"}
        /// </summary>
        AO_MI = 0x06,
    }
}
