namespace Selbera.Comm.Data.Fluke8588A
{
    /// <summary>
    /// FLUKE8588A实时读数的测量孔径模式
    /// </summary>
    public enum ApertureMode
    {
        /// <summary>
        /// 测量孔径为AUTO模式，根据时间概念来确定孔径，不受电源频率影响，有3.47mS的迟滞
        /// (A期间)
        /// </summary>
        AUTO,
        /// <summary>
        /// 测量孔径为FAST模式，根据Timeout时间概念来确定孔径，不受电源频率影响，无迟滞
        /// (B期间)
        /// </summary>
        FAST,
        /// <summary>
        /// 测量孔径为MANual模式，根据积分采样周期数来确定孔径大小，不受电源频率的影响，
        /// 小于2个电源周期的长的孔径没有迟滞，大于2个电源周期的长的孔径有迟滞，最大3.47mS。
        /// （C期间）
        /// </summary>
        MANual
    }
}
