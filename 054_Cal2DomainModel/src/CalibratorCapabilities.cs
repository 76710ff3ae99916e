using System;

namespace Cal2.DomainModel
{
    /// <summary>
    /// 校准器功能.
    /// </summary>
    [Flags]
    public enum CalibratorCapabilities
    {
        /// <summary>
        /// 无功能.
        /// </summary>
        None = 0,
        /// <summary>
        /// 接收校准记录.
        /// </summary>
        ReceiveRecord = 1,
        /// <summary>
        /// 接收被检程序.
        /// </summary>
        ReceiveDUT = 2,
        /// <summary>
        /// 接收校准装置.
        /// </summary>
        ReceiveReference = 4,
        /// <summary>
        /// 发送被检校准项参数.
        /// </summary>
        SendDUT = 16,
        /// <summary>
        /// 发送校准记录.
        /// </summary>
        SendRecord = 32,
        /// <summary>
        /// 发送校准装置.
        /// </summary>
        SendReference = 64,
        /// <summary>
        /// 发送 TestTask.
        /// </summary>
        SendTestTask = 128,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        SetUUTError = 256
    }
}
