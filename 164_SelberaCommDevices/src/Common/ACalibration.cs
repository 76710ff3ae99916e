namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 校准数据对象
    /// </summary>
    public abstract class ACalibration
    {
        /// <summary>
        /// 算法类型
        /// </summary>
        public int AlgoType { get; protected set; }

        /// <summary>
        /// Each subclass sets AlgoType in its constructor: 0 none, 1 linear, 2 ITS90, 3 CVD, 4
        /// point, 6 reference joint.
        /// </summary>
        protected ACalibration()
        { }
    }
}
