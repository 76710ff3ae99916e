namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 通讯方式
    /// </summary>
    public enum CommType
    {
        /// <summary>
        /// 未知方式
        /// </summary>
        [System.ComponentModel.Description("未知")]
        UnKnown = 0,
        /// <summary>
        /// 内嵌485
        /// </summary>
        [System.ComponentModel.Description("内嵌485")]
        Internel485 = 1,
        /// <summary>
        /// 外联485
        /// </summary>
        [System.ComponentModel.Description("外联485")]
        Externel485 = 2,
        /// <summary>
        /// zigbee
        /// </summary>
        [System.ComponentModel.Description("ZigBee")]
        Zigbee = 3,
        /// <summary>
        /// USB
        /// </summary>
        [System.ComponentModel.Description("USB")]
        USB = 4,
        /// <summary>
        /// 蓝牙
        /// </summary>
        [System.ComponentModel.Description("蓝牙")]
        BLE = 5,
    }
}
