/*
 * Base for process-instrument gauge info: adds accuracy and resolution to UUTBaseInfo and a
 * virtual Initialization hook that both constructors call.
 */
using System;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;


namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 过程仪表的表头信息
    /// </summary>
    [Serializable()]
    public class ProcessGaugeInfo : UUTBaseInfo
    {
        /// <summary>
        /// Initialization runs inside the base constructor, so a derived override executes before
        /// the derived constructor body, and record values copied there replace those defaults.
        /// </summary>
        public ProcessGaugeInfo(UUT uut)
            : base(uut)
        {
            Initialization();
        }
        /// <summary>
        /// ProcessGaugeInfo构造函数
        /// </summary>
        public ProcessGaugeInfo()
        {
            Initialization();
        }
        /// <summary>
        /// 基本误差
        /// </summary>
        private double _FullScaleAccuracy = 0;
        public double FullScaleAccuracy
        {
            // Each read passes the stored value through RoundDouble(6), while the setter stores
            // the raw value.
            get { return _FullScaleAccuracy.RoundDouble(6); }
            set { SetPropertyValue(ref _FullScaleAccuracy, value, "FullScaleAccuracy"); }
        }
        /// <summary>
        /// 分辨率
        /// </summary>
        private double _Resolution = 2;
        public double Resolution
        {
            get
            {
                return _Resolution;
            }
            set
            {
                SetPropertyValue(ref _Resolution, value, "Resolution");
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public virtual void Initialization()
        {

        }
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // Marks the record's tolerance as full-span after the base has copied the common
            // fields.
            this.UUT.ToleranceType = AccuracyType.FullSpan.TypeID;
            return this.UUT;



        }
    }

}
