/*
 * Lists three control modes numbered explicitly: -1 unknown, 0 standby measure and 1 control.
 */
using System;
using Cal2.MetrologyBase;

namespace Cal2.MetrologyBase.MeasureValue
{
    [Serializable]
    public enum AneroidBarometerCalibrationBoxControlMode
    {
        UnKnown=-1,
        /// <summary>
        /// 待机测量模式
        /// </summary>
        Standby_Measure = 0,
        /// <summary>
        /// 控制模式
        /// </summary>
        Control = 1,

    }
}
