namespace Selbera.Comm.Device.RenlaZo.Data
{
    [System.Serializable]
    public enum SwitchWorkType
    {
        /// <summary>
        /// 不存在
        /// </summary>
        Null,
        /// <summary>
        /// 从开到关
        /// </summary>
        OffToOn,
        /// <summary>
        /// 从关到开
        /// </summary>
        OnToOff,
        /// <summary>
        /// 从开到关再到开
        /// </summary>
        OffOnOff,
        /// <summary>
        /// 关开关
        /// </summary>
        OnOffOn,
    }
}
