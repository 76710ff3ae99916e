namespace Cal2.Device.Interfaces.Others
{
    /// <summary>
    /// 拍打方式
    /// </summary>
    public enum TappingMethod
    {        
        /// <summary>
        /// 气动阀拍打
        /// </summary>
        PneumaticCylinderTapping = 0,
        /// <summary>
        /// 超声波拍打
        /// </summary>
        UltrasonicTapping = 1,
        /// <summary>
        /// 电磁铁拍打
        /// </summary>
        SolenoidTapping = 2      
    }
}
