/*
 * Lists measurement items with fixed codes; zero means unknown, CricuitR means resistance.
 */
using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 测试项目
    /// </summary>
    [Serializable()]
    public enum MeasureItem
    {
        UnKnown = 0,
        SWITCH = 1, //开关量
        mA = 2,
        mV = 3,
        V = 4,
        CricuitR = 5//电阻
    }
}
